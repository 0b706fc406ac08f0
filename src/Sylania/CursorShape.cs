namespace Sylania
{
    /// <summary>
    /// The mouse cursor's look. Kept in PlayerPrefs as an int by older versions, so the order
    /// matters.
    /// </summary>
    public enum CursorShape
    {
        Triangle,
        Circle
    }
}
