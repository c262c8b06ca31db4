using System;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// dotnet run --project host [-- --frames N]: runs the game from its first scene until it quits.
/// Lines typed on the console are typed into the game, Enter included.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = int.MaxValue;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
		}
		string root = FindProjectRoot();
		GameHost.Boot(root);
		Thread reader = new Thread(ReadConsole) { IsBackground = true };
		reader.Start();
		PlayerLoop.PaceToRealTime = true;
		PlayerLoop.RunUntilQuit(frames);
		return 0;
	}

	static void ReadConsole()
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Input.FeedText(line);
			Input.PressKey(KeyCode.Return);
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
