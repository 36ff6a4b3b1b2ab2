/*
 * Side menu opened from any scene. It slides in from the left and shows the quit label for the
 * current scene, the sound and music switches, a rotating ad and a badge counting more-game
 * entries not yet clicked. The ad rotation is timed by a stamp of day of year, hour, minute and
 * second kept in PlayerPrefs. The stamp is set in Init and reset whenever the ad advances or is
 * clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMenu : UIPanelBase
{
    private Vector3 originalPos;

    public GameObject[] quitText;
    public GameObject moreGameButton;
    public GameObject moreGameCount;
    public Text moreGameCountText;
    public Image soundOffMark;
    public Image musicOffMark;
    public Sprite[] switchSprite;
    public Image ADImage;

    /// <summary>
    /// Position in the pause ad list, shared by ShowAD and ButtonAD.
    /// </summary>
    private int index;

    public override void Init()
    {
        base.Init();
        originalPos = panelSlot.GetComponent<RectTransform>().anchoredPosition3D;
        // Scales the slot for the screen's aspect ratio: 367 by 720 at 16:9. On a 4:3 screen the
        // factor (16/9)/(4/3) = 1.333 gives about 489 by 960.
        panelSlot.GetComponent<RectTransform>().sizeDelta = new Vector3(367, 720) * (16f / 9) / ((float)Screen.width / Screen.height);
        // Starting the timer here keeps the first ad in place until at least 60 seconds after
        // Init.
        PlayerPrefs.SetInt("PauseADDay", System.DateTime.Now.DayOfYear);
        PlayerPrefs.SetInt("PauseADHour", System.DateTime.Now.Hour);
        PlayerPrefs.SetInt("PauseADMin", System.DateTime.Now.Minute);
        PlayerPrefs.SetInt("PauseADSec", System.DateTime.Now.Second);
    }

    public override void Enter()
    {
        OnEnter();
        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        panelMask.color = new Color(0, 0, 0, 0);
        panelMask.DOFade(0.75F, 0.5F).Play();

        // Starts 500 units left of the stored position and eases back to it; Close slides out the
        // same way.
        panelSlot.GetComponent<RectTransform>().anchoredPosition3D = originalPos + new Vector3(-500, 0, 0);
        panelSlot.GetComponent<RectTransform>().DOAnchorPos3D(originalPos, 0.5f).SetEase(Ease.OutQuad).Play();
    }

    public override void Close()
    {
        panelMask.DOFade(0F, 0.5F).Play();
        panelSlot.GetComponent<RectTransform>().DOAnchorPos3D(originalPos + new Vector3(-500, 0, 0), 0.5f).SetEase(Ease.OutQuad).Play().OnComplete(() =>
        {
            OnClose();
            gameObject.SetActive(false);
        });
    }

    protected override void OnEnter()
    {
        // Needs three labels, one per scene; only the one for the current scene shows.
        quitText[0].SetActive(ManagerSceneState.Instance.nowScene.sceneName == SceneName.Main);
        quitText[1].SetActive(ManagerSceneState.Instance.nowScene.sceneName == SceneName.Level);
        quitText[2].SetActive(ManagerSceneState.Instance.nowScene.sceneName == SceneName.Play);

        ShowAudioState();
        ShowAD();
        ShowMoreGame();
    }

    public void ShowMoreGame()
    {
        moreGameButton.SetActive(Scene01Main.isLoadMoreGameIconSuccess);

        // Counts the big entry and the first four small entries whose click counters are still
        // zero, giving 0 to 5. The more-game panel writes the same PlayerPrefs keys.
        int moreGameNum = 0;
        if (Scene01Main.isLoadMoreGameIconSuccess)
        {
            if (PlayerPrefs.GetInt(Scene01Main.moreGameBigDownloadPath[0]) == 0)
            {
                moreGameNum++;
            }

            for (int i = 0; i < 4; i++)
            {
                if (PlayerPrefs.GetInt(Scene01Main.moreGameSmallDownloadPath[i]) == 0)
                {
                    moreGameNum++;
                }
            }
        }
        moreGameCount.SetActive(moreGameNum > 0);
        moreGameCountText.text = moreGameNum.ToString();
    }

    private void ShowAudioState()
    {
        soundOffMark.sprite = switchSprite[ManagerData.Instance.GetSoundVolume() == 0 ? 0 : 1];
        musicOffMark.sprite = switchSprite[ManagerData.Instance.GetMusicVolume() == 0 ? 0 : 1];
    }

    public void SoundButton()
    {
        // Toggles between 0 and 1: |1 - 0| = 1 and |1 - 1| = 0.
        ManagerData.Instance.SetSoundVolume(Mathf.Abs(1 - ManagerData.Instance.GetSoundVolume()));
        ShowAudioState();
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
    }

    public void MusicButton()
    {
        ManagerData.Instance.SetMusicVolume(Mathf.Abs(1 - ManagerData.Instance.GetMusicVolume()));
        ShowAudioState();
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
    }

    public void QuitButton()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);

        switch (ManagerSceneState.Instance.nowScene.sceneName)
        {
            case SceneName.Main:
                // On the main scene, if the download ad icons loaded, quitting replaces this menu
                // with the download ad panel; otherwise the application quits at once.
                if (Scene01Main.isLoadDownloadADIconSuccess)
                {
                    ManagerUIPanel.Instance.ExitPanel();
                    ManagerUIPanel.Instance.EnterPanel(PanelType.PanelDownload);
                }
                else
                {
                    Application.Quit();
                }
                break;

            case SceneName.Level:
                ManagerSceneState.Instance.ChangeState(new Scene01Main());
                break;

            case SceneName.Play:
                ManagerSceneState.Instance.ChangeState(new Scene02Level());
                break;

            default:
                break;
        }
    }

    public void MoreButton()
    {
        // ExitButton closes this menu before the more-game panel opens.
        ExitButton();
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelMoreGame);
    }

    private void ShowAD()
    {
        // Seconds since the stamp, built from field differences that can be negative. A stamp of
        // day 10 at 23:59:50 and now day 11 at 00:00:05 give 86400 - 82800 - 3540 - 45 = 15.
        int second = (System.DateTime.Now.DayOfYear - PlayerPrefs.GetInt("PauseADDay")) * 3600 * 24 + (System.DateTime.Now.Hour - PlayerPrefs.GetInt("PauseADHour")) * 3600 +
            (System.DateTime.Now.Minute - PlayerPrefs.GetInt("PauseADMin")) * 60 + (System.DateTime.Now.Second - PlayerPrefs.GetInt("PauseADSec"));

        // Rotates to the next ad at most once per open, only after 60 seconds or when the stamp is
        // from an earlier year (a negative count), and restarts the timer.
        if (second >= 60 || second < 0)
        {
            PlayerPrefs.SetInt("PauseADDay", System.DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("PauseADHour", System.DateTime.Now.Hour);
            PlayerPrefs.SetInt("PauseADMin", System.DateTime.Now.Minute);
            PlayerPrefs.SetInt("PauseADSec", System.DateTime.Now.Second);
            index++;
        }

        // Also wraps the index after ButtonAD's own increment.
        if (index >= Scene01Main.pauseADIconSprite.Count)
        {
            index = 0;
        }
        // The ad image is hidden entirely when the pause ad icons failed to load.
        ADImage.gameObject.SetActive(Scene01Main.isLoadPauseADIconSuccess);
        if (Scene01Main.isLoadPauseADIconSuccess)
        {
            ADImage.sprite = Scene01Main.pauseADIconSprite[index];
        }
    }

    public void ButtonAD()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);

        PlayerPrefs.SetInt("PauseADDay", System.DateTime.Now.DayOfYear);
        PlayerPrefs.SetInt("PauseADHour", System.DateTime.Now.Hour);
        PlayerPrefs.SetInt("PauseADMin", System.DateTime.Now.Minute);
        PlayerPrefs.SetInt("PauseADSec", System.DateTime.Now.Second);

        Application.OpenURL(Scene01Main.pauseADDownloadPath[index]);
        PlayerPrefs.SetInt(Scene01Main.pauseADDownloadPath[index], PlayerPrefs.GetInt(Scene01Main.pauseADDownloadPath[index]) + 1);

        // The timer was just reset, so the ShowAD call sees 0 seconds and does not advance again;
        // each click moves exactly one ad forward.
        index++;
        ShowAD();
    }
}
