// Stand-in for the game server: an HttpListener on 127.0.0.1 at the port given as its argument.
using System;
using System.Net;
using System.Text;

public static class Program
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("server stand-in on http://127.0.0.1:" + port + "/");
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			context.Response.StatusCode = 404;
			context.Response.Close();
		}
	}
}
