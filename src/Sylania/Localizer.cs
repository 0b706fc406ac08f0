namespace Sylania
{
    /// <summary>
    /// The languages the game is translated to. Each name is the language NGUI's Localization is
    /// set to.
    /// </summary>
    public static class Localizer
    {
        /// <summary>
        /// Undefined, the language not yet chosen, stays last: OptionsDialog offers every value but
        /// the last.
        /// </summary>
        public enum Lanuages
        {
            English,
            Russian,
            Undefined
        }
    }
}
