/*
 * Level-clear panel: OnEnter records the result, then ShowStar, ShowButton and ShowScore run the
 * reveal, with stars from 0.5 s, the score counting over 2 s and buttons after 2 s. Records are
 * written before ShowScore, so the best-score text already includes this run. Some clears also
 * open a rating prompt or a full-screen ad.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIPanelPass : UIPanelBase
{
    public GameObject[] star;
    public GameObject[] particle;
    public GameObject[] button;
    public Text score, bestScore;
    /// <summary>
    /// Static, so the count of clears that can lead to an ad carries over between panel openings.
    /// </summary>
    static int enterIndex = 0;
    protected override void OnEnter()
    {
        // Farm levels are reported 200 higher, so Farm level 7 is sent as 207.
        SystemPorting.WinStage(ManagerData.Instance.levelIndex + (ManagerData.Instance.gameMode == GameMode.Farm ? 200 : 0));
        ManagerAudio.Instance.PlaySound(SoundName.Pass);
        ManagerData.Instance.SetLevelUnlock(ManagerData.Instance.levelIndex + 1, true);
        if (GameTimerController.Instance.starCount > ManagerData.Instance.GetLevelStar(ManagerData.Instance.levelIndex))
            ManagerData.Instance.SetLevelStar(ManagerData.Instance.levelIndex, GameTimerController.Instance.starCount);
        // Score is the remaining timer times 100, truncated: 12.345 becomes 1234; it is stored
        // only if above the saved best.
        if ((int)(GameTimerController.Instance.timerValue * 100) > ManagerData.Instance.GetLevelScore(ManagerData.Instance.levelIndex))
            ManagerData.Instance.SetLevelScore(ManagerData.Instance.levelIndex, (int)(GameTimerController.Instance.timerValue * 100));
        StartCoroutine(ShowButton());
        StartCoroutine(ShowStar());
        ShowScore();
        int levelIndex = ManagerData.Instance.levelIndex;
        bool isRateLevel = levelIndex == 12 || levelIndex == 21 || levelIndex == 32 || levelIndex == 45 || levelIndex == 54;
        // Skips levels below 5, and the rating levels while no rating has been given, since
        // ShowStar opens the rate panel there; every third counted clear opens an ad.
        if (!(isRateLevel && PlayerPrefs.GetInt("Rate") == 0) && levelIndex >= 5)
        {
            // show ad
            enterIndex++;
            if (enterIndex == 3)
            {
                enterIndex = 0;
                SystemPorting.OpenFullScreenAd();
            }
        }
    }

    IEnumerator ShowStar()
    {
        for (int x = 0; x < particle.Length; x++)
            particle[x].SetActive(false);
        for (int x = 0; x < star.Length; x++)
        {
            star[x].SetActive(false);
            // Stars start hidden at double size so StarAni can shrink them to 1 over 0.4 s and
            // then punch them.
            star[x].transform.localScale = Vector3.one * 2;
        }
        yield return new WaitForSeconds(0.5f);
        int levelIndex = ManagerData.Instance.levelIndex;
        if (levelIndex == 12 || levelIndex == 21 || levelIndex == 32 || levelIndex == 45 || levelIndex == 54)
        {
            if (PlayerPrefs.GetInt("Rate") == 0)
                ManagerUIPanel.Instance.EnterPanel(PanelType.PanelRate);
        }
        for (int x = 0; x < particle.Length; x++)
            particle[x].SetActive(true);
        // One star every 0.5 s up to the earned count, which must not exceed star.Length.
        for (int x = 0; x < GameTimerController.Instance.starCount; x++)
        {
            StarAni(star[x], x + 1);
            yield return new WaitForSeconds(0.5f);
        }
    }
    void StarAni(GameObject star, int index)
    {
        star.SetActive(true);
        switch (index)
        {
            case 2:
                ManagerAudio.Instance.PlaySound(SoundName.PassStar2);
                break;
            case 3:
                ManagerAudio.Instance.PlaySound(SoundName.PassStar3);
                break;
            // The first star, and any index other than 2 or 3, uses the first star sound.
            default:
                ManagerAudio.Instance.PlaySound(SoundName.PassStar1);
                break;
        }
        star.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.InQuad).OnComplete(() =>
        {
            star.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
        });
    }
    IEnumerator ShowButton()
    {
        for (int x = 0; x < button.Length; x++)
        {
            button[x].SetActive(false);
            button[x].transform.localScale = Vector3.zero;
        }
        yield return new WaitForSeconds(2);
        for (int x = 0; x < button.Length; x++)
        {
            button[x].SetActive(true);
            button[x].transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.InQuad);
            button[x].transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1).SetDelay(0.4f);
        }
    }
    void ShowScore()
    {
        int value = 0;
        // Counts value from 0 to the score over 2 s, playing the tick sound and updating the text
        // on every tween update.
        DOTween.To(() => { return value; }, x => value = x, (int)(GameTimerController.Instance.timerValue * 100), 2).OnUpdate(() => { ManagerAudio.Instance.PlaySound(SoundName.PassScore); score.text = value.ToString(); });
        bestScore.text = "Best : " + ManagerData.Instance.GetLevelScore(ManagerData.Instance.levelIndex);
    }

    public void ButtonShare()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        SystemPorting.OpenShare();
    }

    public void ButttonNext()
    {
        // At the last level the same level is played again.
        if (ManagerData.Instance.levelIndex < ManagerData.Instance.levelIndexMax)
            ManagerData.Instance.levelIndex++;
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerSceneState.Instance.ChangeState(new Scene03Play());
    }

    public void ExitLevel()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerSceneState.Instance.ChangeState(new Scene02Level());
    }
}
