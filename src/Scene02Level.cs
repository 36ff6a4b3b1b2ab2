/*
 * Level-select scene state that only sets its SceneName to Level; all of its lifecycle hooks are
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene02Level : SceneBase
{
    public Scene02Level()
    {
        sceneName = SceneName.Level;
    }

    #region 基本功能

    public override void OnStateStart()
    {

    }

    public override void OnStateUpdate()
    {

    }

    public override void OnStateDestroy()
    {

    }

    private void ButtonEventLogIn()
    {

    }
    #endregion
}
