namespace Evdarex.C5100.Communication
{
    /// <summary>
    /// Enumeration decribing the adaper mode
    /// </summary>
    public enum AdapterMode
    {
        /// <summary>
        /// Normal mode - will only read once the result is SATISFACTORY or UNACCEPTABLE
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Forced mode - will read the first 5 steps regardless the outcom of the bettery
        /// </summary>
        Forced = 1
    }
}
