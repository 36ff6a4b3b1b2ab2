/// <summary>
/// Scene state base: a SceneName tag and three overridable lifecycle hooks.
/// </summary>
public class SceneBase
{
    public SceneName sceneName;

    #region 基本功能
    public virtual void OnStateStart()
    {

    }

    public virtual void OnStateUpdate()
    {

    }

    public virtual void OnStateDestroy()
    {

    }
    #endregion
}
