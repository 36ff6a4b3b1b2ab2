/*
 * Failure popup. On entry it reports the lost stage once, plays the fail sound and shows the
 * stored best score for the current level; its buttons go back to the level scene or start the
 * play scene again.
 */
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
            SystemPorting.LoseStage(ManagerData.Instance.levelIndex + (ManagerData.Instance.gameMode == GameMode.Farm ? 200 : 0));
        }

        ManagerAudio.Instance.PlaySound(SoundName.Fail);

        ShowScore();
    }

    private void ShowScore()
    {
        bestScore.text = "Best : " + ManagerData.Instance.GetLevelScore(ManagerData.Instance.levelIndex);
    }

    public void ButtonBack()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerSceneState.Instance.ChangeState(new Scene02Level());
    }

    public void ButtonReplay()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        // Replay enters a new play state rather than resetting the current one.
        ManagerSceneState.Instance.ChangeState(new Scene03Play());
    }
}
