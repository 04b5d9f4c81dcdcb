/*
 * Two sign-up platforms, implicitly numbered iOS 0 and Android 1.
 */
namespace GameAnalyticsSDK
{
    public enum GAPlatformSignUp
    {
        iOS,
        Android
    }
}
