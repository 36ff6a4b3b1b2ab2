/*
 * Single-tool shop: the static toolIndex set before opening picks which name, image and price
 * ShowInfo shows, and ButTool buys one of that tool with gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelToolShop : UIPanelBase
{
    public static int toolIndex;
    public GameObject[] toolName;
    public GameObject[] toolImage;
    public Text toolPrice;
    protected override void OnEnter()
    {
        ShowInfo();
    }

    public void ShowInfo()
    {
        for (int x = 0; x < toolName.Length; x++)
            toolName[x].SetActive(x == toolIndex);
        for (int x = 0; x < toolImage.Length; x++)
            toolImage[x].SetActive(x == toolIndex);
        toolPrice.text = ManagerData.Instance.toolPrice[toolIndex].ToString();
    }

    /// <summary>
    /// 购买工具
    /// </summary>
    public void ButTool()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        if (ManagerData.Instance.GetGoldCount() >= ManagerData.Instance.toolPrice[toolIndex])
        {
            // Holdings cap at 9; at the cap a click does nothing and spends no gold, while too
            // little gold opens the gold shop instead.
            if (ManagerData.Instance.GetToolCount(toolIndex) < 9)
            {
                ManagerData.Instance.ChangeGoldCount(-ManagerData.Instance.toolPrice[toolIndex]);
                ManagerData.Instance.ChangeToolCount(toolIndex, 1);
            }
        }
        else
            ManagerUIPanel.Instance.EnterPanel(PanelType.PanelGoldShop);
    }
}
