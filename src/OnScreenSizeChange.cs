/// <summary>
/// Callback for screen size change event
/// </summary>
public delegate void OnScreenSizeChange();
