using System;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Enum containing platforms on which the game is running.
    /// </summary>
    public enum GAPlatform
    {
        /// <summary>
        /// None is the default, given when no platform is set.
        /// </summary>
        None,
        iOS,
        Android
    }
}
