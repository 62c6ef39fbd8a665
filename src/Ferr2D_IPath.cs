/// <summary>
/// Paths implement RecreatePath; its flag requests a full rather than partial rebuild.
/// </summary>
public interface Ferr2D_IPath {
	void RecreatePath(bool aFullRebuild);
}
