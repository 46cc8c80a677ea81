public enum Direction
{
    Up,
    Down,
    Left,
    Right
}

public enum LevelMode
{
    Normal,
    Gold
}

public enum CameraScaling
{
    Min,
    Medium,
    Max
}

// Which page a free video pays to.
public enum FreeAdName
{
    Win,
    Shop,
    Gameing
}

public enum CheckerType
{
    ViewChecker,
    AttackChecker
}

public enum EMLoginState
{
    opengame,
    exitgame
}

// English first, so English is the default.
public enum Language
{
    English,
    Chinese
}
