/// <summary>
/// Base for decodable types: they serialize to a string and may hook post-deserialization.
/// </summary>
public abstract class RequestDecoder<T>
{
	public abstract string Serialize();

	public virtual void OnDeserialized()
	{
	}
}
