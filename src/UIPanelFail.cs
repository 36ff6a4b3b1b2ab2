using UnityEngine;
using UnityEngine.UI;

public class UIPanelFail : UIPanelBase
{
    public Text bestScore;

    protected override void OnEnter()
    {
        if (PlaySceneButton.isFail == false)
        {
            PlaySceneButton.isFail = true;
            // Reported only once until isFail is reset elsewhere; Farm mode offsets the level
            // index by 200.
            SystemPorting.LoseStage(ManagerBase<ManagerData>.Instance.levelIndex + (ManagerBase<ManagerData>.Instance.gameMode == GameMode.Farm ? 200 : 0));
        }

        ManagerBase<ManagerAudio>.Instance.PlaySound(SoundName.Fail);

        ShowScore();
    }

    private void ShowScore()
    {
        bestScore.text = "Best : " + ManagerBase<ManagerData>.Instance.GetLevelScore(ManagerBase<ManagerData>.Instance.levelIndex);
    }

    public void ButtonBack()
    {
        ManagerBase<ManagerAudio>.Instance.PlaySound(SoundName.ButtonClick);
        ManagerBase<ManagerSceneState>.Instance.ChangeState(new Scene02Level());
    }

    public void ButtonReplay()
    {
        ManagerBase<ManagerAudio>.Instance.PlaySound(SoundName.ButtonClick);
        ManagerBase<ManagerSceneState>.Instance.ChangeState(new Scene03Play());
    }
}
