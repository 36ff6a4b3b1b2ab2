using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 存档数据. Gold, tools, lives, volumes and each mode's level unlock, stars and score, kept in
/// PlayerPrefs; the shop prices and amounts.
/// </summary>
public class ManagerData : ManagerBase<ManagerData>
{
    public GameMode gameMode;
    public int levelIndex = 1;
    public int levelIndexMax = 60;

    /// <summary>
    /// 测试开关. Lets purchases and videos through and opens every level; stays false in a release.
    /// </summary>
    public bool isTest = false;

    /// <summary>
    /// Gold packs: the store price and the gold each gives; notifyItemBought(n) reads pack n-1.
    /// </summary>
    public string[] goldPrice = { "0.99", "1.99", "4.99", "9.99" };
    public int[] goldCount = { 20, 50, 150, 400 };
    public int[] toolPrice = { 5, 8 };
    public int playOnPrice = 10;

    /// <summary>
    /// 恢复一点体力的分钟数
    /// </summary>
    public int lifeRecoverTime = 30;
    private int maxLifeCount = 5;

    public System.Action OnGoldChange;
    public System.Action OnToolChange;
    public System.Action OnLifeChange;

    protected override void Awake()
    {
        base.Awake();
        // The listeners belong to the old scene's objects, so they are dropped at each load.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            OnGoldChange = null;
            OnToolChange = null;
            OnLifeChange = null;
        };
    }

    #region 金币和道具
    public int GetGoldCount()
    {
        return PlayerPrefs.GetInt("Gold", 20);
    }

    public void ChangeGoldCount(int value)
    {
        PlayerPrefs.SetInt("Gold", GetGoldCount() + value);
        if (OnGoldChange != null)
            OnGoldChange();
    }

    public int GetToolCount(int index)
    {
        return PlayerPrefs.GetInt("Tool" + index, 1);
    }

    public void ChangeToolCount(int index, int value)
    {
        PlayerPrefs.SetInt("Tool" + index, GetToolCount(index) + value);
        if (OnToolChange != null)
            OnToolChange();
    }
    #endregion

    #region 体力
    public int GetMaxLifeCount()
    {
        return maxLifeCount;
    }

    public int GetLifeCount()
    {
        return PlayerPrefs.GetInt("LifeCount", maxLifeCount);
    }

    /// <summary>
    /// Lives never go above the maximum.
    /// </summary>
    public void ChangeLifeCount(int value)
    {
        PlayerPrefs.SetInt("LifeCount", Mathf.Min(GetLifeCount() + value, maxLifeCount));
        if (OnLifeChange != null)
            OnLifeChange();
    }

    /// <summary>
    /// Seconds left until the next life, as last saved.
    /// </summary>
    public int GetLifeTimer()
    {
        return PlayerPrefs.GetInt("LifeTimer", lifeRecoverTime * 60);
    }

    public void SetLifeTimer(int value)
    {
        PlayerPrefs.SetInt("LifeTimer", value);
    }

    /// <summary>
    /// Seconds left of unlimited lives: the saved length less the real time since it began.
    /// </summary>
    public int GetUnlimitedLifeTimer()
    {
        return Mathf.Max(0, PlayerPrefs.GetInt("UnlimitedLifeTimer") - ManagerTimer.Instance.GetRealTimeTimer(TimerName.UnlimitedLife));
    }
    #endregion

    #region 音量
    public float GetSoundVolume()
    {
        return PlayerPrefs.GetFloat("SoundVolume", 1);
    }

    public void SetSoundVolume(float value)
    {
        PlayerPrefs.SetFloat("SoundVolume", value);
    }

    public float GetMusicVolume()
    {
        return PlayerPrefs.GetFloat("MusicVolume", 1);
    }

    public void SetMusicVolume(float value)
    {
        PlayerPrefs.SetFloat("MusicVolume", value);
    }
    #endregion

    #region 关卡
    /// <summary>
    /// Level 1 of each mode is always open.
    /// </summary>
    public bool GetLevelUnlock(int index)
    {
        return index == 1 || PlayerPrefs.GetInt(gameMode + "LevelUnlock" + index) == 1;
    }

    public void SetLevelUnlock(int index, bool value)
    {
        PlayerPrefs.SetInt(gameMode + "LevelUnlock" + index, value ? 1 : 0);
    }

    public int GetLevelStar(int index)
    {
        return PlayerPrefs.GetInt(gameMode + "LevelStar" + index);
    }

    public void SetLevelStar(int index, int value)
    {
        PlayerPrefs.SetInt(gameMode + "LevelStar" + index, value);
    }

    public int GetLevelScore(int index)
    {
        return PlayerPrefs.GetInt(gameMode + "LevelScore" + index);
    }

    public void SetLevelScore(int index, int value)
    {
        PlayerPrefs.SetInt(gameMode + "LevelScore" + index, value);
    }
    #endregion
}
