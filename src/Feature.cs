/// <summary>
/// Holds a source, a target, and whether only contents apply.
/// </summary>
public class Feature
{
	public string source;
	public string target;
	public bool contentsOnly;

	public Feature(string source, string target, bool contentsOnly)
	{
		this.source = source;
		this.target = target;
		this.contentsOnly = contentsOnly;
	}
}
