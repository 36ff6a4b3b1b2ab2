/*
 * Popup showing the gold just received. Callers set the static goldGetValue before it opens, and
 * it leaves by itself two seconds after entering. Instead of scaling, it slides the slot down from
 * y 500 to y 200, and slides it back up to 500 on close.
 */
using DG.Tweening;
using UnityEngine;

public class UIPanelGoldGet : UIPanelBase
{
    public static int goldGetValue;

    public ShowNum goldValue;

    protected override void OnEnter()
    {
        goldValue.ShowNumValue(goldGetValue);
        Invoke("AutoExit", 2);
    }

    private void AutoExit()
    {
        ManagerUIPanel.Instance.ExitPanel();
    }

    public override void Enter()
    {
        OnEnter();
        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        panelMask.color = new Color(0, 0, 0, 0);
        panelMask.DOFade(0.75F, 0.5F).Play();

        panelSlot.transform.localPosition = new Vector3(0, 500, 0);
        panelSlot.transform.DOLocalMoveY(200, 0.5f).SetEase(Ease.OutBack).Play();
    }

    public override void Close()
    {
        panelMask.DOFade(0F, 0.5F).Play();
        panelSlot.transform.DOLocalMoveY(500, 0.5f).SetEase(Ease.InBack).Play().OnComplete(() =>
        {
            OnClose();
            gameObject.SetActive(false);
        });
    }
}
