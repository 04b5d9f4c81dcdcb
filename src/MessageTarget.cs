/// <summary>
/// Two message targets, with kAvatar at 0 as the default.
/// </summary>
public enum MessageTarget
{
	kAvatar = 0,
	kBubble = 1
}
