/*
 * Shows the counts of two tools and spends them. Each Use method ignores the press while that
 * tool's effect is active. Otherwise it removes one from the count and starts the effect, or, when
 * none are left, records the wanted tool in UIPanelToolShop.toolIndex and opens the shop. The
 * display refreshes through OnToolChange.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolController : MonoBehaviour {

    /// <summary>
    /// Needs at least two entries; index 0 and 1 match the tool indices passed to GetToolCount.
    /// </summary>
    public ShowNum[] toolCount;

    void Start()
    {
        ShowTool();
        ManagerData.Instance.OnToolChange += ShowTool;
    }

    public void ShowTool()
    {
        toolCount[0].ShowNumValue(ManagerData.Instance.GetToolCount(0));
        toolCount[1].ShowNumValue(ManagerData.Instance.GetToolCount(1));
    }

    public void UseTool1()
    {
        if (GameTimerController.Instance.isUseTool1)
        {
            // Returning before the click sound keeps repeated presses silent while the effect
            // runs.
            return;
        }
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        if(ManagerData.Instance.GetToolCount(0) > 0)
        {
            ManagerData.Instance.ChangeToolCount(0, -1);
            GameTimerController.Instance.UseTool1();
        }
        else
        {
            // Set before EnterPanel so the shop opens already knowing which tool was asked for.
            UIPanelToolShop.toolIndex = 0;
            ManagerUIPanel.Instance.EnterPanel(PanelType.PanelToolShop);
        }
    }

    public void UseTool2()
    {
        if (GameController.Instance.isUseTool2)
        {
            return;
        }
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        if (ManagerData.Instance.GetToolCount(1) > 0)
        {
            ManagerData.Instance.ChangeToolCount(1, -1);
            GameController.Instance.UseTool2();
        }
        else
        {
            UIPanelToolShop.toolIndex = 1;
            ManagerUIPanel.Instance.EnterPanel(PanelType.PanelToolShop);
        }
    }
}
