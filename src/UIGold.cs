/*
 * Gold counter widget. It shows the current gold on start and after each OnGoldChange event, and
 * its button opens the gold shop.
 */
using UnityEngine;

public class UIGold : MonoBehaviour 
{
    public ShowNum goldNum;

	void Start () 
    {
        ShowGoldValue();
        ManagerData.Instance.OnGoldChange += ShowGoldValue;
	}

    void ShowGoldValue()
    {
        goldNum.ShowNumValue(ManagerData.Instance.GetGoldCount());
    }
	
    public void AddGoldButton()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelGoldShop);
    }
}
