/*
 * Shows one download ad per opening, advancing to the next icon each time the panel closes and
 * wrapping back to the first. The ad button opens the matching link and counts the click in
 * PlayerPrefs, using that link as the key.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDownload : UIPanelBase
{
    public Image ADImage;

    private int index;

    protected override void OnEnter()
    {
        ADImage.sprite = Scene01Main.downloadADIconSprite[index];
    }

    protected override void OnClose()
    {
        index++;
        if (index >= Scene01Main.downloadADIconSprite.Count)
        {
            index = 0;
        }
    }

    public void ButtonAD()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);

        Application.OpenURL(Scene01Main.downloadADDownloadPath[index]);
        PlayerPrefs.SetInt(Scene01Main.downloadADDownloadPath[index], PlayerPrefs.GetInt(Scene01Main.downloadADDownloadPath[index]) + 1);
    }

    public void ButtonQuit()
    {
        Application.Quit();
    }
}
