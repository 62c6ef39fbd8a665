// Stand-in for the game server: runs GameServer on 127.0.0.1 at the port given as its argument (default 8085).
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
		new GameServer().Start(port);
		Console.WriteLine("server stand-in on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}
}
