/// <summary>
/// Notification permission states; NotDetermined is 0, so it is the default.
/// </summary>
public enum OSNotificationPermission
{
	NotDetermined = 0,
	Authorized = 1,
	Denied = 2
}
