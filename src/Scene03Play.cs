/// <summary>
/// Play scene state that creates a GameController object and calls Init on it when the state
/// starts, then calls Recycle on it when the state is destroyed.
/// </summary>
public class Scene03Play : SceneBase
{
    private GameController gameController;

    public Scene03Play()
    {
        sceneName = SceneName.Play;
    }

    #region 基本功能
    public override void OnStateStart()
    {
        GameInit();
    }

    public override void OnStateUpdate()
    {

    }

    public override void OnStateDestroy()
    {
        MatchRecycle();
    }

    private void ButtonEventLogIn()
    {

    }
    #endregion

    #region 游戏管理
    private void GameInit()
    {
        // Builds a new GameObject each time the state starts; AddComponent and GetComponent give
        // the same instance here.
        var gameGo = new UnityEngine.GameObject("GameController");
        gameGo.AddComponent<GameController>();
        gameController = gameGo.GetComponent<GameController>();
        gameController.Init();
    }

    private void MatchRecycle()
    {
        // Relies on OnStateStart having run first, because gameController is only assigned in
        // GameInit.
        gameController.Recycle();
    }
    #endregion
}
