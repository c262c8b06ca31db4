using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;

/// <summary>
/// What the job tests share: one stand-in game server for the test run, the client's session to
/// it, and frames run until a condition holds.
/// </summary>
public static class GameTestSupport
{
	private static GameServer sServer;

	public static GameServer Server
	{
		get
		{
			if (sServer == null)
			{
				sServer = new GameServer(ServerData.Load(Path.Combine(AppContext.BaseDirectory, "data.json")));
				sServer.Start(0);
			}
			return sServer;
		}
	}

	private static GSFSession sSession;

	/// <summary>Opens ClientManager's session to the stand-in server, as the login does.</summary>
	public static void Connect()
	{
		// A session left by an earlier test may be closed, or lead to a server of that test's own.
		if (ClientManager.Instance.session != sSession || (sSession != null && !sSession.IsOpen))
		{
			ClientManager.Instance.CloseSession();
		}
		if (ClientManager.Instance.session == null)
		{
			ClientManager.Instance.CreateSession("127.0.0.1", Server.Port, true);
			sSession = ClientManager.Instance.session;
		}
	}

	/// <summary>
	/// Runs call on ClientManager's session to a stand-in server of its own, whose answer to one
	/// service (its message type's name) is the given JSON.
	/// </summary>
	public static void WithServerAnswering(string messageType, string json, Action call)
	{
		ServerData data = ServerData.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
		data.responses[messageType] = JsonDocument.Parse(json).RootElement.Clone();
		GameServer server = new GameServer(data);
		server.Start(0);
		ClientManager.Instance.CloseSession();
		ClientManager.Instance.CreateSession("127.0.0.1", server.Port, true);
		try
		{
			call();
		}
		finally
		{
			ClientManager.Instance.CloseSession();
			server.Stop();
		}
	}

	/// <summary>
	/// Drops the loads earlier tests queued and never ran (DownloadManager runs them from its Update,
	/// which only a booted game's frames call): they would reach this test's screens. The downloads
	/// their torn-down agents left marked as running go too: a later load of the same file would
	/// wait for them for ever (DownloadAgent.cs:83).
	/// </summary>
	public static void DropQueuedLoads()
	{
		((System.Collections.IList)typeof(DownloadManager).GetField("mPendingCallbacks", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(DownloadManager.Instance)).Clear();
		DownloadManager.activeDownloadUrls.Clear();
	}

	/// <summary>Runs frames (the session's messages, then the player loop) until done holds.</summary>
	public static bool RunUntil(Func<bool> done, int frames = 300)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			ClientManager.Instance.Update();
			PlayerLoop.Frame();
			Thread.Sleep(2);
		}
		return done();
	}
}
