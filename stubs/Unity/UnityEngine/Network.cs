// Stand-in for UnityEngine.Network and NetworkPlayer: the local player's address.
namespace UnityEngine
{
	public class Network
	{
		public static NetworkPlayer player
		{
			get { return new NetworkPlayer(); }
		}
	}

	public struct NetworkPlayer
	{
		public string ipAddress
		{
			get { return "127.0.0.1"; }
		}
	}
}
