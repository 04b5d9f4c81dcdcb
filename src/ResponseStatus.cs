/// <summary>
/// Two-valued outcome; SUCCESS is 0, so a default value reads as success.
/// </summary>
public enum ResponseStatus
{
	SUCCESS = 0,
	FAILURE = 1
}
