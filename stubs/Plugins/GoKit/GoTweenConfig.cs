// Plain stand-in for GoKit's GoTweenConfig (the game's fork): the settings a GoTween copies when it
// is built. The game fills it with object initializers.

public class GoTweenConfig
{
    public GoEaseType easeType = GoEaseType.Linear;

    /// <summary>Seconds before the first iteration starts.</summary>
    public float delay;

    public GoLoopType loopType = GoLoopType.RestartFromBeginning;

    /// <summary>Number of iterations; a negative number loops forever.</summary>
    public int iterations = 1;
}
