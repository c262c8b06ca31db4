// Stand-in game server: the console start, `dotnet run --project stubs/GameServer -- --port 8182 [--data FILE]`.
using System;
using System.IO;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = 8182;
		string dataFile = Path.Combine(AppContext.BaseDirectory, "data.json");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port")
			{
				port = int.Parse(args[i + 1]);
			}
			else if (args[i] == "--data")
			{
				dataFile = args[i + 1];
			}
			else
			{
				Console.Error.WriteLine("usage: GameServer [--port N] [--data FILE]");
				return 2;
			}
		}
		GameServer server = new GameServer(ServerData.Load(dataFile));
		server.Start(port);
		Console.WriteLine("Game server on 127.0.0.1:" + server.Port + ", sync server on 127.0.0.1:" + server.SyncPort + ", status page on http://127.0.0.1:" + server.StatusPort + "/");
		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
		{
			e.Cancel = true;
			stop.Set();
		};
		stop.WaitOne();
		server.Stop();
		return 0;
	}
}
