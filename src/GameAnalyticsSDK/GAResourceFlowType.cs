namespace GameAnalyticsSDK
{
    /// <summary>
    /// Possible flow types of a resource event.
    /// </summary>
    public enum GAResourceFlowType
    {
        /// <summary>
        /// Source adds a resource and Sink spends it.
        /// </summary>
        Undefined,
        Source,
        Sink
    }
}
