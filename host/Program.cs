// Host: the console start, `dotnet run --project host [-- --frames N]`, which runs the game from its first scene until it quits.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// A line typed on the console is typed into the game and ends with Enter; a Tab in it presses
/// Tab; the host's commands (click, click-object, drag, key, hold, stick, scroll, click-gui: see
/// GameHost.TypeLine) act as the player's hands. What the screen shows is printed as it changes.
/// </summary>
public static class Program
{
	static readonly ConcurrentQueue<string> sLines = new ConcurrentQueue<string>();

	public static int Main(string[] args)
	{
		int frames = int.MaxValue;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
		}
		GameHost.Boot(FindProjectRoot());
		Thread reader = new Thread(ReadConsole) { IsBackground = true };
		reader.Start();
		Stopwatch clock = Stopwatch.StartNew();
		string screen = string.Empty;
		for (int frame = 0; frame < frames && !PlayerLoop.QuitRequested; frame++)
		{
			string line;
			if (!GameHost.Typing && sLines.TryDequeue(out line)) GameHost.TypeLine(line);
			GameHost.Step();
			string now = GameHost.ScreenText();
			if (now != screen)
			{
				screen = now;
				Console.WriteLine("---- screen ----\n" + screen);
			}
			double due = (frame + 1) * (double)PlayerLoop.FrameDelta;
			double elapsed = clock.Elapsed.TotalSeconds;
			if (due > elapsed) Thread.Sleep((int)((due - elapsed) * 1000.0));
		}
		return 0;
	}

	static void ReadConsole()
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			sLines.Enqueue(line);
		}
	}

	static string FindProjectRoot()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) return dir.FullName;
		}
		return Directory.GetCurrentDirectory();
	}
}
