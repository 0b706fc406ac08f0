namespace Sylania
{
    /// <summary>
    /// MusicPlayer's volume fade; Normal while no fade runs.
    /// </summary>
    public enum FadeMode
    {
        Normal,
        In,
        Out
    }
}
