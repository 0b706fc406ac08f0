// Plain stand-in for GoKit's enums (the game's fork): the ease types, loop types and tween states
// the game and the stand-in use.

public enum GoEaseType
{
    Linear,
    SineOut,
    SineInOut,
    QuadOut,
    QuadInOut,
    BackOut
}

public enum GoLoopType
{
    /// <summary>Each iteration plays from the start value to the end value.</summary>
    RestartFromBeginning,

    /// <summary>Odd iterations play back from the end value to the start value.</summary>
    PingPong
}

public enum GoTweenState
{
    Running,
    Paused,
    Complete,
    Destroyed
}
