// Stand-in for UnityEngine.SendMessageOptions: whether a message without a receiver is an error.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
