using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;

/// <summary>
/// What the job tests share: one stand-in game server for the test run, the client's session to
/// it, frames run until a condition holds or a notification comes, an answer handed to a
/// handler, and a temporary file.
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
				sServer = new GameServer(Data());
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
	/// The stand-in server's data, data.json, with its answer to one service (its message type's
	/// name) the given JSON where one is given.
	/// </summary>
	public static ServerData Data(string messageType = null, string json = null)
	{
		ServerData data = ServerData.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
		if (json != null) data.responses[messageType] = JsonDocument.Parse(json).RootElement.Clone();
		return data;
	}

	/// <summary>
	/// Runs call on ClientManager's session to a stand-in server of its own, whose answer to one
	/// service (its message type's name) is the given JSON.
	/// </summary>
	public static void WithServerAnswering(string messageType, string json, Action call)
	{
		GameServer server = new GameServer(Data(messageType, json));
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

	/// <summary>Runs frames until the named notification comes, then stops listening; returns what it carried.</summary>
	public static T Await<T>(string name, Action call)
	{
		T got = default(T);
		bool came = false;
		CallbackDelegate<T> listener = value => { got = value; came = true; };
		NotificationService<T>.AddListener(name, listener);
		try
		{
			call();
			Xunit.Assert.True(RunUntil(() => came), name + " never came");
		}
		finally
		{
			NotificationService<T>.RemoveListener(name, listener);
		}
		return got;
	}

	/// <summary>A new temporary folder holding one text file (path under it, text); Directory.Delete it when done.</summary>
	public static string TempFiles(string path, string text)
	{
		string dir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, path)));
		File.WriteAllText(Path.Combine(dir, path), text);
		return dir;
	}

	/// <summary>Hands an answer built here to a job's own response handler, as the session does.</summary>
	public static void Handle(object target, string handler, GSFUserService.GSFResponse body, GSFUserService.GSFRequest request, params object[] context)
	{
		GSFResponseMessage response = new GSFResponseMessage();
		response.Body = body;
		GSFRequestMessage sent = request == null ? null : new GSFRequestMessage(ServiceClass.UserServer, 0, request);
		target.GetType().GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Invoke(target, new object[] { null, response, sent, context });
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
