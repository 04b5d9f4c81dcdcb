using System;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Enum containing the available severities for error logging.
    /// </summary>
    public enum GAErrorSeverity
    {
        /// <summary>
        /// Undefined comes first, so it is the default value.
        /// </summary>
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}
