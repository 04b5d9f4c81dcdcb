/// <summary>
/// Tutorial-finished handler signature, taking no arguments and returning nothing.
/// </summary>
public delegate void TutorialFinishedDelegate();
