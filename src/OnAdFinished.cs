/// <summary>
/// Callback invoked when an ad ends; success reports whether it finished.
/// </summary>
public delegate void OnAdFinished(bool success);
