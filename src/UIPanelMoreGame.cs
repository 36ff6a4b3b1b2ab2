/*
 * More-games panel with one big entry and several small entries, each showing an icon. Clicking an
 * entry opens its link, increments a PlayerPrefs counter keyed by that link, calls the tip
 * callback for the current scene if one is set, and refreshes the marks. A mark stays over an
 * entry while its counter is zero, so it disappears after the first click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMoreGame : UIPanelBase
{
    public Image bigAd;
    public Image[] smallAd;
    public GameObject[] mark;

    protected override void OnEnter()
    {
        // Only the first big icon is used; small icons fill as many slots as smallAd has.
        bigAd.sprite = Scene01Main.moreGameBigIconSprite[0];
        for (int i = 0; i < smallAd.Length; i++)
        {
            smallAd[i].sprite = Scene01Main.moreGameSmallIconSprite[i];
        }

        ShowMark();
    }

    public void ButtonDownloadBig(int index)
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);

        Application.OpenURL(Scene01Main.moreGameBigDownloadPath[index]);
        PlayerPrefs.SetInt(Scene01Main.moreGameBigDownloadPath[index], PlayerPrefs.GetInt(Scene01Main.moreGameBigDownloadPath[index]) + 1);

        switch (ManagerSceneState.Instance.nowScene.sceneName)
        {
            case SceneName.Main:
                // The static tip callbacks may be unset, hence the null checks; other scenes call
                // none.
                if (Scene01Main.ShowMoreGameTipOnMain != null)
                {
                    Scene01Main.ShowMoreGameTipOnMain();
                }
                break;

            case SceneName.Level:
                if (Scene01Main.ShowMoreGameTipOnLevel != null)
                {
                    Scene01Main.ShowMoreGameTipOnLevel();
                }
                break;

            case SceneName.Play:
                if (Scene01Main.ShowMoreGameTipOnPlay != null)
                {
                    Scene01Main.ShowMoreGameTipOnPlay();
                }
                break;

            default:
                break;
        }

        ShowMark();
    }

    public void ButtonDownloadSmall(int index)
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);

        Application.OpenURL(Scene01Main.moreGameSmallDownloadPath[index]);
        PlayerPrefs.SetInt(Scene01Main.moreGameSmallDownloadPath[index], PlayerPrefs.GetInt(Scene01Main.moreGameSmallDownloadPath[index]) + 1);

        switch (ManagerSceneState.Instance.nowScene.sceneName)
        {
            case SceneName.Main:
                if (Scene01Main.ShowMoreGameTipOnMain != null)
                {
                    Scene01Main.ShowMoreGameTipOnMain();
                }
                break;

            case SceneName.Level:
                if (Scene01Main.ShowMoreGameTipOnLevel != null)
                {
                    Scene01Main.ShowMoreGameTipOnLevel();
                }
                break;

            case SceneName.Play:
                if (Scene01Main.ShowMoreGameTipOnPlay != null)
                {
                    Scene01Main.ShowMoreGameTipOnPlay();
                }
                break;

            default:
                break;
        }

        ShowMark();
    }

    private void ShowMark()
    {
        mark[0].SetActive(PlayerPrefs.GetInt(Scene01Main.moreGameBigDownloadPath[0]) == 0);
        // mark[0] belongs to the big entry and mark[1] to mark[4] to small entries 0 to 3, so mark
        // needs five entries. The menu badge counts these same counters.
        for (int i = 1; i < 5; i++)
        {
            mark[i].SetActive(PlayerPrefs.GetInt(Scene01Main.moreGameSmallDownloadPath[i - 1]) == 0);
        }
    }
}
