using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 面板管理. Panels are made from Resources/UIPanel/<type> into the scene's Canvas on first use;
/// a new panel pauses the one beneath it and closing it resumes that one.
/// </summary>
public class ManagerUIPanel : ManagerBase<ManagerUIPanel>
{
    public Dictionary<PanelType, GameObject> panelCollection = new Dictionary<PanelType, GameObject>();
    public Stack<UIPanelBase> panelOpened = new Stack<UIPanelBase>();

    protected override void Awake()
    {
        base.Awake();
        // The old scene's panels go with it.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            panelCollection.Clear();
            panelOpened.Clear();
        };
    }

    public void EnterPanel(PanelType panelType)
    {
        if (!panelCollection.ContainsKey(panelType))
        {
            GameObject panel = Instantiate(Resources.Load("UIPanel/" + panelType) as GameObject);
            panel.name = panelType.ToString();
            panel.transform.SetParent(GameObject.Find("Canvas").transform, false);
            panel.GetComponent<UIPanelBase>().Init();
            panelCollection.Add(panelType, panel);
        }
        if (panelOpened.Count > 0)
            panelOpened.Peek().Pause();
        panelOpened.Push(panelCollection[panelType].GetComponent<UIPanelBase>());
        panelOpened.Peek().Enter();
    }

    public void ExitPanel()
    {
        if (panelOpened.Count == 0)
            return;
        panelOpened.Pop().Close();
        if (panelOpened.Count > 0)
            panelOpened.Peek().Resume();
    }
}
