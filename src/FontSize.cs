/// <summary>
/// Three font size options, explicitly valued 0 to 2.
/// </summary>
public enum FontSize
{
	S = 0,
	M = 1,
	L = 2
}
