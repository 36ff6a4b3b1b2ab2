/*
 * Exercises the singleton managers directly after World.Boot: ManagerData's saved values,
 * ManagerUIPanel's panel stack, ManagerObjectPool's reuse and ManagerTimer's real-time count.
 * Persistence is checked by booting again on the first boot's Application.persistentDataPath.
 * Resources.loader is replaced so that panel and pool prefabs are built in code and loads can be
 * counted.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ManagerTests
{
    [Fact]
    public void SavedDataOutlivesTheManagers()
    {
        World.Boot();
        string folder = Application.persistentDataPath;
        ManagerData data = ManagerData.Instance;
        int changes = 0;
        // The handler counts gold changes only; the tool, sound, mode, unlock, star and score
        // calls below leave it at 1.
        data.OnGoldChange += () => changes++;
        // Gold starts at 20, so 25 after the change; tool 1 starts at 1, so 3 after.
        data.ChangeGoldCount(5);
        data.ChangeToolCount(1, 2);
        data.SetSoundVolume(0);
        data.gameMode = GameMode.Farm;
        data.SetLevelUnlock(7, true);
        data.SetLevelStar(7, 3);
        data.SetLevelScore(7, 1234);
        Assert.Equal(1, changes);

        // Booting again on the same folder reloads what was saved.
        World.Boot(folder);
        data = ManagerData.Instance;
        Assert.Equal(25, data.GetGoldCount());
        Assert.Equal(3, data.GetToolCount(1));
        Assert.Equal(0, data.GetSoundVolume());
        // gameMode is not restored by the reboot, and unlocks are kept per mode: level 7 opens
        // only once the mode is set to Farm again, while level 1 is open in the default mode.
        Assert.False(data.GetLevelUnlock(7));
        Assert.True(data.GetLevelUnlock(1));
        data.gameMode = GameMode.Farm;
        Assert.True(data.GetLevelUnlock(7));
        Assert.Equal(3, data.GetLevelStar(7));
        Assert.Equal(1234, data.GetLevelScore(7));
        Assert.False(data.isTest);
    }

    [Fact]
    public void PanelsStackAndASceneChangeEmptiesThem()
    {
        World.Boot();
        new GameObject("Canvas");
        // Each panel is built in code as a root with an Image, a PanelSlot child and the panel
        // class chosen by its path.
        Resources.loader = path =>
        {
            GameObject root = new GameObject(path);
            root.AddComponent<Image>();
            new GameObject("PanelSlot").transform.SetParent(root.transform);
            root.AddComponent(path.EndsWith("PanelRate") ? typeof(UIPanelRate) : typeof(UIPanelVideo));
            return root;
        };
        ManagerUIPanel panels = ManagerUIPanel.Instance;

        panels.EnterPanel(PanelType.PanelRate);
        EngineLoop.Run(1);
        Image rate = panels.panelCollection[PanelType.PanelRate].GetComponent<Image>();
        // The top panel's backdrop shows at alpha 0.75; opening another panel over it drops it to
        // 0, and closing the top panel brings it back.
        Assert.Equal(0.75f, rate.color.a, 3);

        panels.EnterPanel(PanelType.PanelVideo);
        EngineLoop.Run(1);
        Assert.Equal(0f, rate.color.a, 3);
        Assert.IsType<UIPanelVideo>(panels.panelOpened.Peek());

        panels.ExitPanel();
        EngineLoop.Run(1);
        Assert.False(panels.panelCollection[PanelType.PanelVideo].activeSelf);
        Assert.Equal(0.75f, rate.color.a, 3);
        Assert.Same(rate.GetComponent<UIPanelRate>(), panels.panelOpened.Peek());

        // Loading a scene empties both the open stack and the built panels.
        SceneManager.LoadScene("Main");
        Assert.Empty(panels.panelOpened);
        Assert.Empty(panels.panelCollection);
    }

    [Fact]
    public void ThePoolHandsBackARecycledObject()
    {
        World.Boot();
        int built = 0;
        // Counts prefab loads.
        Resources.loader = path =>
        {
            built++;
            return new GameObject(path);
        };
        ObjectPool<EffectType> pool = ManagerObjectPool.Instance.poolEffect;
        GameObject first = pool.GetObject(EffectType.PipeBubble);
        GameObject second = pool.GetObject(EffectType.PipeBubble);
        Assert.NotSame(first, second);

        // A recycled object is deactivated and handed out again for the next request of its own
        // type, but not for another type.
        pool.RecycleObject(EffectType.PipeBubble, first);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.GetObject(EffectType.PipeBubble));
        Assert.NotSame(first, pool.GetObject(EffectType.ToolUsedMask));
        Assert.Equal(2, built);

        // Pooled objects stay under the persistent manager across a scene load.
        SceneManager.LoadScene("Play");
        // Checked with != null because a destroyed Unity object compares equal to null even though
        // the reference remains.
        Assert.True(second != null);
    }

    [Fact]
    public void TheTimerCountsRealSecondsAcrossLaunches()
    {
        World.Boot();
        ManagerTimer.Instance.SetRealTimeTimer(TimerName.NormalLife);
        // A timer set just now reads 0 or 1 seconds.
        Assert.InRange(ManagerTimer.Instance.GetRealTimeTimer(TimerName.NormalLife), 0, 1);

        World.Boot(Application.persistentDataPath);
        // After a reboot on the same folder and 1.1 s of sleep, it reads 1 or 2, so the timer's
        // start was saved.
        Thread.Sleep(1100);
        int seconds = ManagerTimer.Instance.GetRealTimeTimer(TimerName.NormalLife);
        Assert.InRange(seconds, 1, 2);
    }
}
