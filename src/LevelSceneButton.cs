/*
 * Keeps the level screen's more-game badge current: Start hooks the badge refresh and a menu-panel
 * refresh onto Scene01Main's static tip event, then draws the badge once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSceneButton : MonoBehaviour
{
    public GameObject moreGameCount;
    public Text moreGameCountText;
    void Start()
    {
        Scene01Main.ShowMoreGameTipOnLevel += ShowMoreGame;
        Scene01Main.ShowMoreGameTipOnLevel += () =>
        {
            if (ManagerUIPanel.Instance.panelCollection.ContainsKey(PanelType.PanelMenu))
                ManagerUIPanel.Instance.panelCollection[PanelType.PanelMenu].GetComponent<UIPanelMenu>().ShowMoreGame();
        };
        ShowMoreGame();
    }

    void ShowMoreGame()
    {
        var count = 0;
        // Counts the one big and four small entries whose PlayerPrefs value is still 0, the
        // default for an unset key, so the badge shows 0 to 5 and hides at 0.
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

    public void ButtonMenu()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelMenu);
    }
}
