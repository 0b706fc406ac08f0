namespace Sylania
{
    /// <summary>
    /// Shape of the area drag that selects several spheres and points. Kept in PlayerPrefs as an
    /// int by older versions, so the order matters.
    /// </summary>
    public enum SelectionType
    {
        Rect,
        Circle
    }
}
