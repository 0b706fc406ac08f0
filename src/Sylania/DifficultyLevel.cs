namespace Sylania
{
    /// <summary>
    /// From easiest to hardest, numbered 0 to 3: OptionsDialog's plus and minus buttons step
    /// through the values by their numbers.
    /// </summary>
    public enum DifficultyLevel
    {
        Easy = 0,
        Simple = 1,
        Normal = 2,
        Hard = 3
    }
}
