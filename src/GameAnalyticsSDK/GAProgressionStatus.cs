namespace GameAnalyticsSDK
{
    /// <summary>
    /// Progression statuses to be used in the progression events.
    /// </summary>
    public enum GAProgressionStatus
    {
        /// <summary>
        /// Undefined is the default; events use Start, Complete or Fail.
        /// </summary>
        Undefined,
        Start,
        Complete,
        Fail,
    }
}
