using UnityEngine.SceneManagement;

/// <summary>
/// 场景状态机. The game starts in Scene01Main; each change ends the old state, loads the new
/// state's scene, starts the state and raises OnChangeStateEnd.
/// </summary>
public class ManagerSceneState : ManagerBase<ManagerSceneState>
{
    public SceneBase nowScene;
    public System.Action OnChangeStateEnd;

    private void Start()
    {
        ChangeState(new Scene01Main());
    }

    private void Update()
    {
        if (nowScene != null)
            nowScene.OnStateUpdate();
    }

    public void ChangeState(SceneBase scene)
    {
        if (nowScene != null)
            nowScene.OnStateDestroy();
        SceneManager.LoadScene(scene.sceneName.ToString());
        nowScene = scene;
        nowScene.OnStateStart();
        if (OnChangeStateEnd != null)
            OnChangeStateEnd();
    }
}
