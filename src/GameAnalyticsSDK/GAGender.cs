namespace GameAnalyticsSDK
{
    /// <summary>
    /// Options for gender when using custom gender identification
    /// </summary>
    public enum GAGender
    {
        /// <summary>
        /// Undefined is the default, given when no gender is set.
        /// </summary>
        Undefined,
        male,
        female
    }
}
