/// <summary>
/// The gesture TouchHandler has recognised for the current touches.
/// </summary>
public enum TMode
{
    None,
    Zoom,
    Move
}
