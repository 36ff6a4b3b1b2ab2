/*
 * Continue-after-failure panel: Enter and Close replace the base show and hide with a mask fade
 * and a slide from above, OnEnter reports the loss, and the buttons either buy 30 more seconds
 * with gold or go on to the fail panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIPanelPlayOn : UIPanelBase
{
    public Text priceText;
    public override void Enter()
    {
        OnEnter();
        gameObject.SetActive(true);
        // Last sibling draws it above the other panels.
        transform.SetAsLastSibling();

        panelMask.color = new Color(0, 0, 0, 0);
        panelMask.DOFade(0.75f, 0.5f);
        panelSlot.transform.localPosition = new Vector3(0, 600, 0);
        panelSlot.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBack);

        priceText.text = ManagerData.Instance.playOnPrice.ToString();
    }

    public override void Close()
    {
        panelMask.DOFade(0, 0.5f);
        panelSlot.transform.DOLocalMoveY(600, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // OnClose and deactivation wait until the slide-out has finished.
            OnClose();
            gameObject.SetActive(false);
        });
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        // The loss is reported only while isFail is unset, and the flag is set here; Farm levels
        // are offset by 200 as in the pass panel.
        if (!PlaySceneButton.isFail)
        {
            PlaySceneButton.isFail = true;
            SystemPorting.LoseStage(ManagerData.Instance.levelIndex + (ManagerData.Instance.gameMode == GameMode.Farm ? 200 : 0));
        }
    }

    public void GiveUp()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerUIPanel.Instance.ExitPanel();
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelFail);
    }

    public void PlayOn()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        if (ManagerData.Instance.GetGoldCount() >= ManagerData.Instance.playOnPrice)
        {
            ManagerData.Instance.ChangeGoldCount(-ManagerData.Instance.playOnPrice);
            ManagerUIPanel.Instance.ExitPanel();
            GameController.Instance.isGameOver = false;
            GameTimerController.Instance.isPause = false;
            // Resuming clears the game-over and pause flags and restarts the timer at 30.
            GameTimerController.Instance.timerValue = 30;
        }
        else
            ManagerUIPanel.Instance.EnterPanel(PanelType.PanelGoldShop);
    }
}
