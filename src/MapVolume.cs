/// <summary>
/// Map dimensionality, with names prefixed by an underscore: _2D or _3D.
/// </summary>
public enum MapVolume {
	_2D, _3D
}
