/// <summary>
/// Callback signature whose single argument is a DialogManager instance.
/// </summary>
public delegate void DialogCallback(DialogManager response);
