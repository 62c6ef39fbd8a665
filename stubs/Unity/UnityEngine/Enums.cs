// Stand-in for the UnityEngine enums src names (values as in Unity).
namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	/// <summary>
	/// Unity's enums from here on have more members.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum DeviceOrientation
	{
		Unknown = 0
	}

	public enum ScreenOrientation
	{
		LandscapeLeft = 3
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum ThreadPriority
	{
		Low = 0,
		Normal = 2
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}
}
