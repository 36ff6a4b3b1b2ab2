/// <summary>
/// Named constants shared by the game's scripts. Several are used by their names rather than their
/// values: layer kinds become sorting layer names, and panel, sound and timer members are passed to
/// the managers as keys.
/// </summary>
public enum ImagePos
{
    None,
    Left,
    Right,
}
public enum EffectType
{
    LoadSceneMask,
    WaterFlowSound,
    WaterOutAni,
    WaterOutAniEnd,
    ToolUsedMask,
    PipeBubble,
}
/// <summary>
/// 场景名字枚举
/// </summary>
public enum SceneName
{
    Main,
    Level,
    Play
}
/// <summary>
/// panel名字枚举
/// </summary>
public enum PanelType
{
    PanelMenu,
    PanelMoreGame,
    PanelGoldShop,
    PanelGoldGet,
    PanelPass,
    PanelFail,
    PanelPlayOn,
    PanelDownload,
    PanelToolShop,
    PanelVideo,
    PanelRate,
}

public enum GameMode
{
    Pool,
    Farm
}

/// <summary>
/// 音源名字枚举
/// </summary>
public enum SoundName
{
    ButtonClick,
    Fail,
    Pass,
    WaterFlow,
    WaterSwitch,
    PipeRotate,
    PassScore,
    PassStar1,
    PassStar2,
    PassStar3,
}

public enum NumAlignmnet
{
    Mid,
    Left,
    Right
}
/// <summary>
/// SetLayer writes ToString() of these members as renderer sorting layer names, so each member name
/// has to match the spelling of a sorting layer.
/// </summary>
public enum LayerType
{
    Default,
    Pipe,
    PipeEffect,
    UIPanel,
    LoadScene,
    ToolEffect,
}
public enum MusicName
{
    BGM,
}

public enum AnchorType
{
    Point, Area
}

public enum SequenceAniType
{
    Image, Sprite
}

/// <summary>
/// Declared clockwise, giving Up 0, Right 1, Down 2 and Left 3.
/// </summary>
public enum Direction
{
    Up, Right, Down, Left
}


public enum TimerName
{
    NormalLife, UnlimitedLife
}

public enum PipeType
{
    PipeNull,
    PipeDanTong,
    PipeZhiTong,
    PipeSanTong,
    PipeSiTong,
    PipeWanTou,
    PipeFarmStart,
    PipeFarmEnd,
    PipePoolStart,
    PipePoolEnd
}
