// Stand-in for the game server: runs GameServer on 127.0.0.1 at the port given as its first argument (default 8085),
// answering level updates, patches, special events, checked levels and gift cards from the folder given as its second.
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
		new GameServer().Start(port, args.Length > 1 ? args[1] : null);
		Console.WriteLine("server stand-in on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}
}
