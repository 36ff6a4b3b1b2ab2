/*
 * Main menu buttons: Start counts app launches and may open a full-screen ad on one, then keeps
 * the more-game button and badge current through Scene01Main's static tip event; the mode buttons
 * set the game mode before going to level select.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainSceneButton : MonoBehaviour
{
    /// <summary>
    /// Static, so the launch counting below runs once per process even if the main scene loads
    /// again.
    /// </summary>
    static bool enterGame;
    public GameObject moreGameButton;
    public GameObject moreGameCount;
    public Text moreGameCountText;
    void Start()
    {
        if (!enterGame)
        {
            // The count is read before this launch is added, so the ad first shows on the fifth
            // launch (stored value 4), and only once level 5 is unlocked.
            if (PlayerPrefs.GetInt("EnterGame") > 3 && ManagerData.Instance.GetLevelUnlock(5))
            {
                SystemPorting.OpenFullScreenAd();
            }
            enterGame = true;
            PlayerPrefs.SetInt("EnterGame", PlayerPrefs.GetInt("EnterGame") + 1);
        }
        moreGameButton.SetActive(Scene01Main.isLoadMoreGameIconSuccess);
        Scene01Main.ShowMoreGameTipOnMain += ShowMoreGame;
        Scene01Main.ShowMoreGameTipOnMain += () =>
        {
            if (ManagerUIPanel.Instance.panelCollection.ContainsKey(PanelType.PanelMenu))
                ManagerUIPanel.Instance.panelCollection[PanelType.PanelMenu].GetComponent<UIPanelMenu>().ShowMoreGame();
        };
        ShowMoreGame();
    }

    void ShowMoreGame()
    {
        moreGameButton.SetActive(Scene01Main.isLoadMoreGameIconSuccess);
        var count = 0;
        // Same count as on the level screen: the big and four small entries whose PlayerPrefs
        // value is 0, giving 0 to 5.
        if (Scene01Main.isLoadMoreGameIconSuccess)
        {
            if (PlayerPrefs.GetInt(Scene01Main.moreGameBigDownloadPath[0]) == 0)
                count++;
            for (int x = 0; x < 4; x++)
            {
                if (PlayerPrefs.GetInt(Scene01Main.moreGameSmallDownloadPath[x]) == 0)
                    count++;
            }
        }
        moreGameCount.SetActive(count > 0);
        moreGameCountText.text = count.ToString();
    }

    public void ButtonPump()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerData.Instance.gameMode = GameMode.Pool;
        ManagerSceneState.Instance.ChangeState(new Scene02Level());
    }

    public void ButtonClassic()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerData.Instance.gameMode = GameMode.Farm;
        ManagerSceneState.Instance.ChangeState(new Scene02Level());
    }

    public void ButtonMore()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelMoreGame);
    }

    public void ButtonMenu()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelMenu);
    }
}
