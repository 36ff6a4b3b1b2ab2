/*
 * Resets the fail flag, reports stage entry, and keeps a badge showing how many cross-promotion
 * entries are still unmarked in PlayerPrefs, refreshing it whenever Scene01Main raises
 * ShowMoreGameTipOnPlay. Three button handlers play a click and open the menu, video or rate
 * panel. ShowButton hides the rate button once the "Rate" key is nonzero and shifts the rate and
 * video buttons sideways depending on that key and on whether the bottom promotion icon loaded; it
 * reruns whenever MoreGameIcon raises OnShowAD.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlaySceneButton : MonoBehaviour
{
    public static bool isFail = false;
    public GameObject moreGameCount;
    public Text moreGameCountText;
    public GameObject good;
    public GameObject video;

    static System.Action bb;

    void Start()
    {
        isFail = false;

        // Stage number reported to SystemPorting is the level index, offset by 200 in Farm mode,
        // as WinStage and LoseStage report it.
        SystemPorting.EnterStage(ManagerData.Instance.levelIndex + (ManagerData.Instance.gameMode == GameMode.Farm ? 200 : 0));

        Scene01Main.ShowMoreGameTipOnPlay += ShowMoreGame;
        // The second handler also refreshes the menu panel's own count, but only when a menu panel
        // is already in the panel collection.
        Scene01Main.ShowMoreGameTipOnPlay += () =>
        {
            if (ManagerUIPanel.Instance.panelCollection.ContainsKey(PanelType.PanelMenu))
            {
                ManagerUIPanel.Instance.panelCollection[PanelType.PanelMenu].GetComponent<UIPanelMenu>().ShowMoreGame();
            }
        };
        ShowMoreGame();

        ShowButton();
        MoreGameIcon.OnShowAD += ShowButton;
    }

    void ShowMoreGame()
    {
        int showCount = 0;
        // If the icons failed to load, the count stays 0 and the badge is hidden.
        if (Scene01Main.isLoadMoreGameIconSuccess)
        {
            // One big entry plus four small ones are checked, so the badge reads 0 to 5; an entry
            // counts while its key is 0, which includes keys never set. Example: big key set and
            // two small keys set gives 2.
            if (PlayerPrefs.GetInt(Scene01Main.moreGameBigDownloadPath[0]) == 0)
            {
                showCount++;
            }
            for (int i = 0; i < 4; i++)
            {
                if (PlayerPrefs.GetInt(Scene01Main.moreGameSmallDownloadPath[i]) == 0)
                {
                    showCount++;
                }
            }
        }
        moreGameCount.SetActive(showCount != 0);
        moreGameCountText.text = showCount.ToString();
    }

    public void ButtonMenu()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelMenu);
    }

    public void ButtonVideo()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelVideo);
    }

    public void ButtonGood()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelRate);
    }

    public void ShowButton()
    {
        good.SetActive(PlayerPrefs.GetInt("Rate") == 0);
        // Example: with Rate at 0 and the bottom icon not loaded, both buttons sit at x 130; with
        // Rate set and the icon loaded, the rate button is hidden and video sits at x 100.
        good.GetComponent<RectTransform>().anchoredPosition = new Vector2(Scene01Main.isLoadMoreGameOnBottomIconSuccess ? 0 : 130, 0);
        video.GetComponent<RectTransform>().anchoredPosition = new Vector2((PlayerPrefs.GetInt("Rate") == 0 ? 0 : 100) + (Scene01Main.isLoadMoreGameOnBottomIconSuccess ? 0 : 130), 0);
    }
}
