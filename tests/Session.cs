using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the program: the host started from scene 0 with a data folder, against the server stand-in.
public sealed class Session
{
	public readonly GameServer Server;
	public readonly string Data;

	public Session(GameServer server, string url, string data, string[] args)
	{
		Server = server;
		Data = data;
		Assert.True(HostScenes.Start(new[] { "--data", data, "--server", url }.Concat(args).ToArray()));
	}

	public string Run(params string[] commands)
	{
		return string.Concat(commands.Select(HostScenes.Execute));
	}

	// Runs the commands and returns what the game printed to the console meanwhile.
	public string Log(params string[] commands)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			Run(commands);
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	// Runs body as a new process would: the game, engine and host with fresh static state, the server and data folder given
	// (a new server on a free port and a new folder when null). body is a static method or a lambda that captures nothing.
	public static void Play(Action<Session> body, GameServer server = null, string data = null, params string[] args)
	{
		bool own = server == null;
		server = server ?? StartServer();
		data = data ?? Directory.CreateTempSubdirectory("candy").FullName;
		Context context = new Context();
		try
		{
			Assembly tests = context.LoadFromAssemblyPath(typeof(Session).Assembly.Location);
			MethodInfo method = tests.GetType(body.Method.DeclaringType.FullName).GetMethod(body.Method.Name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			object target = method.IsStatic ? null : method.DeclaringType.GetField("<>9", BindingFlags.Static | BindingFlags.Public).GetValue(null);
			object session = Activator.CreateInstance(tests.GetType("Session"), server, Url(server), data, args);
			method.Invoke(target, new[] { session });
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		finally
		{
			if (own)
				server.Stop();
			context.Unload();
		}
	}

	// folder: the server's folder of level updates, patches, events, checked levels and gift cards (tests/ServerFolder).
	public static GameServer StartServer(string folder = null)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer server = new GameServer();
		server.Start(port, folder != null ? Path.Combine(AppContext.BaseDirectory, folder) : null);
		return server;
	}

	static string Url(GameServer server)
	{
		return "http://127.0.0.1:" + server.Port + "/";
	}

	class Context : AssemblyLoadContext
	{
		public Context() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			return new[] { "Game", "Unity", "Host", "Tests" }.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}
}
