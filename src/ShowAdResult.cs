/// <summary>
/// Ad display outcomes numbered 0 to 10; the error results come before the availability and viewing
/// results.
/// </summary>
public enum ShowAdResult
{
	NO_INTERNET_ACSSES = 0,
	BAD_TOKEN_USED = 1,
	NO_AD_AVAILABLE = 2,
	NO_AD_READY = 3,
	INTERNAL_ERROR = 4,
	AD_AVAILABLE = 5,
	AD_VIEWED_COMPLETELY = 6,
	AD_CLICKED = 7,
	AD_IMAGE_CLOSED = 8,
	AD_VIDEO_CLOSED_AFTER_FULL_VIEW = 9,
	AD_VIDEO_CLOSED_ON_VIEW = 10
}
