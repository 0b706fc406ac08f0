namespace Sylania
{
    /// <summary>
    /// Graphics quality, from lowest to highest; OptionsDialog steps through the values by their
    /// numbers.
    /// </summary>
    public enum Quality
    {
        Low,
        Medium,
        High
    }
}
