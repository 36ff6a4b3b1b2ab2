using UnityEngine;

public class UIGold : MonoBehaviour 
{
    public ShowNum goldNum;

	void Start () 
    {
        ShowGoldValue();
        ManagerBase<ManagerData>.Instance.OnGoldChange += ShowGoldValue;
	}

    void ShowGoldValue()
    {
        goldNum.ShowNumValue(ManagerBase<ManagerData>.Instance.GetGoldCount());
    }
	
    public void AddGoldButton()
    {
        ManagerBase<ManagerAudio>.Instance.PlaySound(SoundName.ButtonClick);
        ManagerBase<ManagerUIPanel>.Instance.EnterPanel(PanelType.PanelGoldShop);
    }
}
