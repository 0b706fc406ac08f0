/// <summary>
/// What a point is doing; Point.OnUpdate runs the matching Update_ method. A new point is
/// Undefined until it spawns.
/// </summary>
public enum PointMode
{
    Undefined,
    Spawn,
    Move,
    KeepOrbit,
    GoToSphere,
    GoFarSphere,
    Attack,
    Conquer,
    Upgrade,
    Dead
}
