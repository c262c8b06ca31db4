using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

public class NetworkTests : IDisposable
{
	private readonly GameServer mServer;

	public NetworkTests()
	{
		mServer = new GameServer(ServerData.Load(Path.Combine(AppContext.BaseDirectory, "data.json")));
		mServer.Start(0);
	}

	public void Dispose()
	{
		mServer.Stop();
	}

	[Fact]
	public void OidPacksClassTypeServerAndNumberIntoOneLong()
	{
		// The zone id written as a long in TaskStepBuildings and as its parts in QAJumpToolsMenu.
		GSFOID zone = new GSFOID(4, 16, 0, 2421515);
		Assert.Equal(292733975781503755L, zone.ToLong());

		GSFOID read = new GSFOID(322570323318584371L);
		Assert.Equal(4, read.ObjectClass);
		Assert.Equal(122, read.ObjectType);
		Assert.Equal(0, read.Server);
		Assert.Equal(8172595L, read.ObjectNumber);
		Assert.Equal(-1L, new GSFOID(-1).ToLong());

		Dictionary<GSFOID, string> byId = new Dictionary<GSFOID, string>();
		byId[zone] = "spring";
		Assert.Equal("spring", byId[new GSFOID(292733975781503755L)]);
		Assert.True(zone == new GSFOID(zone));
	}

	[Fact]
	public void CodecReadsBackTheRequestItWrote()
	{
		GSFBitProtocolCodec codec = new GSFBitProtocolCodec(new AWMessageFactory());
		MemoryStream stream = new MemoryStream();
		codec.WriteMessage(new GSFEmoteNotify(new GSFOID(4, 12, 0, 7), 3, null, "wave", new GSFOID(4, 1, 1, 1), new GSFOID(4, 16, 0, 2421515)), new BinaryWriter(stream));

		GSFEmoteNotify read = (GSFEmoteNotify)codec.ReadMessage(new BinaryReader(new MemoryStream(stream.ToArray())));
		GSFEmoteNotify.GSFRequest body = (GSFEmoteNotify.GSFRequest)read.Body;
		Assert.True(read.Header.IsNotify);
		Assert.Equal((int)ServiceClass.SyncServer, read.Header.svcClass);
		Assert.Equal(new GSFOID(4, 12, 0, 7), body.emoteID);
		Assert.Equal(3, body.time);
		Assert.Null(body.targetID);
		Assert.Equal("wave", body.parameters);
		Assert.Equal(new GSFOID(4, 16, 0, 2421515), body.vid);
	}

	[Fact]
	public void LoginReachesTheSuccessHandlerOnlyWithTheRightPassword()
	{
		GSFSession session = Open(mServer.Port);
		GSFLoginSvc.GSFResponse loggedIn = null;
		GSFErrorMessage refused = null;
		session.SendMessage(ServiceClass.UserServer, GSFUserService.Login, Login("player", "wrong"), null, (s, e, r, c) => refused = e);
		Pump(session, () => refused != null);
		Assert.Equal((int)AuthenticationErrorCode.IncorrectPassword, refused.AppCode);

		session.SendMessage(ServiceClass.UserServer, GSFUserService.Login, Login("player", "player"), (s, m, r, c) => loggedIn = (GSFLoginSvc.GSFResponse)m.Body, null);
		Pump(session, () => loggedIn != null);
		Assert.Equal(new GSFOID(4, 1, 1, 1), loggedIn.player.oid);
		Assert.Equal("player", loggedIn.playerInfoTO.playerName);
		session.Close();
	}

	[Fact]
	public void NotifyReachesItsHandlerOnTheSyncSession()
	{
		GSFSession session = Open(mServer.Port);
		GSFInitLocationSvc.GSFResponse location = null;
		session.SendMessage(ServiceClass.UserServer, GSFUserService.Login, Login("player", "player"), null);
		session.SendMessage(ServiceClass.UserServer, GSFUserMessageTypes.INIT_LOCATION, new GSFInitLocationSvc.GSFRequest(new GSFOID(4, 16, 0, 2421515)), (s, m, r, c) => location = (GSFInitLocationSvc.GSFResponse)m.Body);
		Pump(session, () => location != null);

		GSFSession sync = Open(location.syncServerPort);
		bool syncedIn = false;
		GSFEmoteNotify.GSFRequest emote = null;
		sync.RegisterMessageHandler(GSFSyncMessageTypes.EMOTE, (s, m) => emote = (GSFEmoteNotify.GSFRequest)((GSFEmoteNotify)m).Body);
		sync.SendMessage(ServiceClass.SyncServer, GSFSyncMessageTypes.LOGIN, new GSFSyncLoginSvc.GSFRequest(new GSFOID(4, 1, 1, 1), location.syncServerToken, 50), (s, m, r, c) => syncedIn = true);
		Pump(sync, () => syncedIn);

		mServer.Notify(new GSFEmoteNotify(new GSFOID(4, 12, 0, 7), 1, null, null, new GSFOID(4, 1, 1, 2), null));
		Pump(sync, () => emote != null);
		Assert.Equal(new GSFOID(4, 1, 1, 2), emote.uid);
		sync.Close();
		session.Close();
	}

	private static GSFSession Open(int port)
	{
		GSFSession session = new GSFSession("127.0.0.1", port, new GSFBidirectionalSocketTransport(), new GSFBitProtocolCodec(new AWMessageFactory()));
		Assert.Equal(ConnectionResultStatus.OK, session.Open("127.0.0.1", port).Status);
		return session;
	}

	private static GSFLoginSvc.GSFRequest Login(string name, string password)
	{
		return new GSFLoginSvc.GSFRequest(name, password, 0, null, null, null, null, 0, null);
	}

	private static void Pump(GSFSession session, Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done() && DateTime.Now < end)
		{
			session.Update();
			Thread.Sleep(5);
		}
		Assert.True(done());
	}
}
