// Stand-in game server: reads the client's requests and writes answers with the game's own codec (GSFBitProtocolCodec, MessageHeader, the GSF*Svc classes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

/// <summary>
/// Listens on 127.0.0.1 for the client's user session and, on the sync port, for its sync session.
/// LOGIN checks name and password against the data file; every other service the client calls gets
/// its own response type, filled from the data file where it holds one and otherwise empty but for
/// what the request names; an unknown message type, a purchase (a store's is refused in its answer) or a product code gets an error. Start(0) picks free ports (for tests).
/// </summary>
public class GameServer
{
	private readonly ServerData mData;
	private readonly PlayerHomes mHomes;
	private readonly PrizeWheels mWheels = new PrizeWheels();
	private readonly List<TcpListener> mListeners = new List<TcpListener>();
	private readonly List<Connection> mConnections = new List<Connection>();
	private readonly Dictionary<long, string> mSyncTokens = new Dictionary<long, string>();
	/// <summary>The quests each player has completed, by the player's id.</summary>
	private readonly Dictionary<long, HashSet<long>> mCompleted = new Dictionary<long, HashSet<long>>();
	/// <summary>Each player's links to other sites (SET_PLAYER_EXTERNAL_SITE_MAP).</summary>
	private readonly Dictionary<long, List<GSFPlayerExternalSite>> mSites = new Dictionary<long, List<GSFPlayerExternalSite>>();
	/// <summary>Each player's saved settings (SAVE_PLAYER_SETTINGS), by name, given back at the next login.</summary>
	private readonly Dictionary<long, Dictionary<string, string>> mSettings = new Dictionary<long, Dictionary<string, string>>();
	/// <summary>The quests each player has abandoned, once for each abandon, by the player's id.</summary>
	private readonly Dictionary<long, List<long>> mAbandoned = new Dictionary<long, List<long>>();
	/// <summary>The player quests each player has closed (a collection redeemed), by the player's id.</summary>
	private readonly Dictionary<long, HashSet<long>> mClosed = new Dictionary<long, HashSet<long>>();
	/// <summary>Each player's pets renamed (UPDATE_AVATAR_NAME): the name by the avatar's id, given back with the login and GET_AVATARS.</summary>
	private readonly Dictionary<long, Dictionary<long, string>> mNames = new Dictionary<long, Dictionary<long, string>>();
	private volatile bool mRunning;
	private long mNextSession = 1;

	public int Port { get; private set; }
	public int SyncPort { get; private set; }
	public int StatusPort { get; private set; }

	/// <summary>
	/// Message types answered with an error: purchases and product codes are refused (a store's
	/// purchase, PURCHASE_ITEMS, is refused in its answer, as the client reads a refusal).
	/// </summary>
	private static readonly HashSet<int> sRefused = new HashSet<int>()
	{
		GSFUserMessageTypes.PURCHASE_QUEST, GSFUserMessageTypes.PURCHASE_UNLOCK,
		GSFUserMessageTypes.PURCHASE_USER_STORE_ITEMS, GSFUserMessageTypes.PURCHASE_WALLET_ITEM,
		GSFUserMessageTypes.VALIDATE_AND_REDEEM_MOBILE_PRODUCT_PURCHASE, GSFUserMessageTypes.CLAIM_MEMBERSHIP_SUBSCRIPTION,
		GSFUserMessageTypes.REDEEM_FEATURE_CODE, GSFUserMessageTypes.REGISTER_FCSS_CODE
	};

	public GameServer(ServerData data)
	{
		mData = data;
		mHomes = new PlayerHomes(data);
	}

	/// <summary>
	/// Starts listening on port (0: a free one) and on the data file's sync port (a free one too
	/// when port is 0). Returns the user port.
	/// </summary>
	public int Start(int port)
	{
		mRunning = true;
		Port = Listen(port, false);
		SyncPort = Listen(port == 0 ? 0 : mData.syncPort, true);
		StatusPort = ListenStatus(port == 0 ? 0 : mData.statusPort);
		return Port;
	}

	/// <summary>
	/// The status page the client reads before it connects (plain HTTP/1.0 GET; any path), and a POST
	/// to /auth, the linked site's sign-in (Authenticate).
	/// </summary>
	private int ListenStatus(int port)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		mListeners.Add(listener);
		Thread accept = new Thread(delegate()
		{
			try
			{
				while (mRunning)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					{
						NetworkStream stream = client.GetStream();
						StreamReader reader = new StreamReader(stream, Encoding.ASCII);
						string request = reader.ReadLine() ?? string.Empty;
						int length = 0;
						string line;
						while (!string.IsNullOrEmpty(line = reader.ReadLine()))
						{
							if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
							{
								length = int.Parse(line.Substring(15).Trim());
							}
						}
						char[] form = new char[length];
						for (int read = 0; read < length; )
						{
							int n = reader.Read(form, read, length - read);
							if (n <= 0)
							{
								break;
							}
							read += n;
						}
						byte[] body = Encoding.UTF8.GetBytes(request.StartsWith("POST ") && request.Contains("/auth") ? Authenticate(new string(form)) : mData.statusPage);
						byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
						stream.Write(head, 0, head.Length);
						stream.Write(body, 0, body.Length);
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (IOException)
			{
			}
		});
		accept.IsBackground = true;
		accept.Start();
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	/// <summary>
	/// The linked site's sign-in (ServerConfig's AlvotoAuth link, WKLinkCommunication.cs:39), on the
	/// status page's port: a name and password of the data file's accounts get a token, others
	/// AUTH_ERROR, in the answer's "token" (WKLinkCommunication.cs:76-78, 119-141).
	/// </summary>
	private string Authenticate(string form)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in form.Split('&'))
		{
			int equals = pair.IndexOf('=');
			if (equals > 0)
			{
				fields[WebUtility.UrlDecode(pair.Substring(0, equals))] = WebUtility.UrlDecode(pair.Substring(equals + 1));
			}
		}
		string name, password;
		fields.TryGetValue("login_name", out name);
		fields.TryGetValue("user_password", out password);
		ServerData.Account account = name != null ? mData.FindAccount(name) : null;
		return "{\"token\":\"" + (account != null && account.password == password ? Guid.NewGuid().ToString("N") : "AUTH_ERROR") + "\"}";
	}

	public void Stop()
	{
		mRunning = false;
		foreach (TcpListener listener in mListeners)
		{
			listener.Stop();
		}
		lock (mConnections)
		{
			foreach (Connection connection in mConnections)
			{
				connection.client.Close();
			}
			mConnections.Clear();
		}
	}

	/// <summary>
	/// Sends a notify to every connected client.
	/// </summary>
	public void Notify(GSFNotifyMsg notify)
	{
		Notify(notify, connection => true);
	}

	/// <summary>
	/// Sends a notify to the connected clients that to takes.
	/// </summary>
	private void Notify(GSFNotifyMsg notify, Func<Connection, bool> to)
	{
		lock (mConnections)
		{
			foreach (Connection connection in mConnections)
			{
				if (to(connection))
				{
					connection.Write(notify);
				}
			}
		}
	}

	private int Listen(int port, bool sync)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		mListeners.Add(listener);
		Thread accept = new Thread(delegate()
		{
			try
			{
				while (mRunning)
				{
					TcpClient client = listener.AcceptTcpClient();
					Connection connection = new Connection(client, sync);
					lock (mConnections)
					{
						mConnections.Add(connection);
					}
					Thread serve = new Thread(delegate() { Serve(connection); });
					serve.IsBackground = true;
					serve.Start();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		});
		accept.IsBackground = true;
		accept.Start();
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	private void Serve(Connection connection)
	{
		try
		{
			BinaryReader reader = new BinaryReader(connection.client.GetStream());
			while (mRunning)
			{
				int numBytes;
				int length = connection.codec.ReadLength(reader, 4, out numBytes);
				byte[] payload = reader.ReadBytes(length);
				if (payload.Length < length)
				{
					break;
				}
				IncomingMessage request = (IncomingMessage)connection.codec.ReadMessage(new BinaryReader(new MemoryStream(payload)));
				if (request != null && request.Header.IsRequest)
				{
					GSFMessage answer;
					try
					{
						answer = Answer(connection, request);
					}
					catch (Exception e)
					{
						// A request its data cannot answer (an id it needs left null) gets an error,
						// and the connection stays.
						answer = Error(request.Header, GSFResultCode.APP, GSFAppCode.INPUT, "Bad request: " + e.Message);
					}
					connection.Write(answer);
					// Bud, in the zone, shows on the sync session once the player has entered it.
					if (!connection.sync && request.Header.msgType == GSFUserMessageTypes.ENTER_BUILDING && connection.playerId != null)
					{
						foreach (GSFNotifyMsg notify in ZonePeople.Entered(connection.playerId))
						{
							// On the sync session of the player.
							Notify(notify, c => c.sync && c.playerId == connection.playerId);
						}
					}
				}
				else if (request != null && connection.sync && request.Header.msgType == GSFSyncMessageTypes.MOVE_PLAYER)
				{
					connection.Write(ZonePeople.NextMove());
				}
			}
		}
		catch (Exception e)
		{
			if (!(e is IOException || e is ObjectDisposedException))
			{
				Console.Error.WriteLine("Connection dropped: " + e);
			}
		}
		finally
		{
			lock (mConnections)
			{
				mConnections.Remove(connection);
			}
			connection.client.Close();
		}
	}

	private GSFMessage Answer(Connection connection, IncomingMessage request)
	{
		MessageHeader header = request.Header;
		Type service = AWMessageFactory.FindService(header.svcClass, header.msgType);
		if (service == null)
		{
			return Error(header, GSFResultCode.ERR, GSFAppCode.NOT_IMPLEMENTED, "Unknown message type " + header.svcClass + "/" + header.msgType);
		}
		if (!connection.sync && sRefused.Contains(header.msgType))
		{
			return Error(header, GSFResultCode.APP, header.msgType == GSFUserMessageTypes.REDEEM_FEATURE_CODE || header.msgType == GSFUserMessageTypes.REGISTER_FCSS_CODE ? GSFAppCode.INVALID_CODE : GSFAppCode.INSUFFICIENT_FUNDS, "Refused");
		}
		if (request.Body == null)
		{
			return Error(header, GSFResultCode.SERIALIZE, GSFAppCode.INPUT, "Unreadable request " + service.Name);
		}
		Type responseType = service.GetNestedType("GSFResponse");
		if (connection.sync)
		{
			return AnswerSync(connection, header, request.Body, responseType);
		}
		switch (header.msgType)
		{
		case GSFUserMessageTypes.LOGIN:
			return Login(connection, header, (GSFLoginSvc.GSFRequest)request.Body);
		case GSFUserMessageTypes.INIT_LOCATION:
			if (connection.playerId == null)
			{
				return Error(header, GSFResultCode.APP, GSFAppCode.NOT_LOG_IN, "Not logged in");
			}
			GSFInitLocationSvc.GSFResponse location = (GSFInitLocationSvc.GSFResponse)mData.Response(header.msgType, responseType);
			// A player's id asks for that player's home, any other id for the zone's instance.
			GSFOID asked = ((GSFInitLocationSvc.GSFRequest)request.Body).locID;
			if (asked != null && asked.ObjectType == MelsaVoObjectTypes.PLAYER && location.home != null)
			{
				location.zoneInstance = null;
				location.home.playerID = asked;
			}
			else
			{
				location.home = null;
			}
			ZonePeople.Located(connection.playerId, location.zoneInstance != null);
			location.syncServerIP = "127.0.0.1";
			location.syncServerPort = SyncPort;
			location.syncServerToken = Guid.NewGuid().ToString("N");
			lock (mSyncTokens)
			{
				mSyncTokens[connection.playerId.ToLong()] = location.syncServerToken;
			}
			return Response(header, location);
		case GSFUserMessageTypes.SEND_MESSAGE:
			EchoChat(connection, (GSFSendMessageSvc.GSFRequest)request.Body);
			break;
		case GSFUserMessageTypes.GET_PLAYER_MISSIONS:
			GSFGetPlayerMissionsSvc.GSFResponse missions = (GSFGetPlayerMissionsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			Closed(connection.playerId, missions.playerMissions);
			missions.playerMissions.RemoveAll(m => !InHierarchies(m.quest, ((GSFGetPlayerMissionsSvc.GSFRequest)request.Body).hierarchies));
			return Response(header, ZonePeople.InState(missions, ((GSFGetPlayerMissionsSvc.GSFRequest)request.Body).action));
		case GSFUserMessageTypes.GET_CMS_MISSIONS:
			GSFGetCmsMissionsSvc.GSFResponse cms = (GSFGetCmsMissionsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			cms.missions.RemoveAll(m => !InHierarchies(m, ((GSFGetCmsMissionsSvc.GSFRequest)request.Body).hierarchies));
			return Response(header, cms);
		case GSFUserMessageTypes.GET_ALL_STORE_ITEMS:
			// The asked store's items, of the asked theme where one is asked.
			GSFGetAllStoreItemsSvc.GSFRequest store = (GSFGetAllStoreItemsSvc.GSFRequest)request.Body;
			GSFGetAllStoreItemsSvc.GSFResponse stock = (GSFGetAllStoreItemsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			stock.storeItems = stock.storeItems.FindAll(i => i.storeID == store.storeID && !i.isBuyBack && (store.categoryID == null || (i.storeTheme != null && i.storeTheme.oid == store.categoryID)));
			return Response(header, stock);
		case GSFUserMessageTypes.GET_STORE_ITEMS_FOR_ITEMS:
			// What the store gives for an item of the player's: its buy-back store item of that item.
			GSFSellItemInfoSvc.GSFRequest selling = (GSFSellItemInfoSvc.GSFRequest)request.Body;
			GSFSellItemInfoSvc.GSFResponse offer = new GSFSellItemInfoSvc.GSFResponse();
			offer.storeItem = StoreItems().Find(i => i.storeID == selling.storeID && i.isBuyBack && i.item != null && i.item.oid == selling.itemID);
			return Response(header, offer);
		case GSFUserMessageTypes.PURCHASE_ITEMS:
			// A sale (each store item one of the store's buy-backs, asked for -1) returns the player's
			// items of them; anything else is a purchase, refused (WorldShopSVCS.cs:1319-1346).
			GSFPurchaseItemsSvc.GSFRequest purchase = (GSFPurchaseItemsSvc.GSFRequest)request.Body;
			GSFPurchaseItemsSvc.GSFResponse sale = (GSFPurchaseItemsSvc.GSFResponse)Fill(new GSFPurchaseItemsSvc.GSFResponse(), request.Body);
			List<GSFStoreItem> buyBacks = purchase.items.ConvertAll(asked => StoreItems().Find(i => i.oid == asked.oid && i.storeID == purchase.storeID && i.isBuyBack && asked.requestedQuantity < 0));
			if (buyBacks.Exists(i => i == null))
			{
				sale.purchaseResponse = GSFUserAC.INVALID_PURCHASES;
			}
			else
			{
				sale.returnedPlayerItems = buyBacks.ConvertAll(i => Owned().Find(p => p.item.oid == i.item.oid));
			}
			return Response(header, sale);
		case GSFUserMessageTypes.ADD_EVENT:
			// A snack's cancel is an event about the player's item (InventoryManager.cs:1105-1111): it
			// is no longer worn, which the player hears as its unplacing with the next heartbeat
			// (NotifyManager.cs:204-210).
			GSFOID cancelled = ((GSFAddEventSvc.GSFRequest)request.Body).targetObjectID;
			if (connection.worn.RemoveAll(w => w == cancelled) > 0)
			{
				GSFPlayerNotify unplaced = new GSFPlayerNotify();
				unplaced.toPlayerID = connection.playerId;
				unplaced.notificationID = new GSFOID(4, 0, 0, (long)NotificationTypes.ObjectUnplaced);
				unplaced.objectID = cancelled;
				ZonePeople.Push(connection.playerId, unplaced);
			}
			break;
		case GSFUserMessageTypes.SET_PLAYER_EXTERNAL_SITE_MAP:
			GSFSetPlayerExternalSiteMapSvc.GSFRequest link = (GSFSetPlayerExternalSiteMapSvc.GSFRequest)request.Body;
			GSFPlayerExternalSite site = new GSFPlayerExternalSite();
			site.playerId = connection.playerId;
			site.siteName = link.siteName;
			site.sitePlayerId = link.sitePlayerId;
			site.token = link.token;
			site.createDate = DateTime.UtcNow;
			PlayerEntry(mSites, connection.playerId).Add(site);
			GSFSetPlayerExternalSiteMapSvc.GSFResponse linked = new GSFSetPlayerExternalSiteMapSvc.GSFResponse();
			linked.success = true;
			return Response(header, linked);
		case GSFUserMessageTypes.GET_PLAYER_EXTERNAL_SITE_MAP:
			GSFGetPlayerExternalSiteMapSvc.GSFResponse sites = new GSFGetPlayerExternalSiteMapSvc.GSFResponse();
			sites.playerExternalSiteList = new List<GSFPlayerExternalSite>(PlayerEntry(mSites, connection.playerId));
			return Response(header, sites);
		case GSFUserMessageTypes.CHECK_CAPTCHA:
			// The answer typed matches the text of the data file's captcha (NEXT_CAPTCHA, a text/plain
			// picture) that it is given for.
			GSFCheckCaptchaSvc.GSFRequest typed = (GSFCheckCaptchaSvc.GSFRequest)request.Body;
			GSFCaptcha issued = ((GSFNextCaptchaSvc.GSFResponse)mData.Response(GSFUserMessageTypes.NEXT_CAPTCHA, typeof(GSFNextCaptchaSvc.GSFResponse))).captcha;
			GSFCheckCaptchaSvc.GSFResponse check = new GSFCheckCaptchaSvc.GSFResponse();
			check.success = issued != null && issued.oid == typed.captchaId && typed.responseText != null && string.Equals(typed.responseText.Trim(), Encoding.UTF8.GetString(issued.imageData), StringComparison.OrdinalIgnoreCase);
			return Response(header, check);
		case GSFUserMessageTypes.SAVE_PLAYER_SETTINGS:
			GSFSavePlayerSettingsSvc.GSFRequest setting = (GSFSavePlayerSettingsSvc.GSFRequest)request.Body;
			PlayerEntry(mSettings, connection.playerId)[setting.settingName] = setting.value;
			break;
		case GSFUserMessageTypes.DRESS_AVATAR:
			// A worn item (clothing, a snack eaten) is among the avatar's items from then on.
			connection.worn.Add(((GSFDressAvatarSvc.GSFRequest)request.Body).inventoryID);
			break;
		case GSFUserMessageTypes.UNDRESS_AVATAR:
			connection.worn.RemoveAll(w => ((GSFUndressAvatarSvc.GSFRequest)request.Body).inventoryIDs.Exists(i => i == w));
			break;
		case GSFUserMessageTypes.ADD_OUTFIT:
			// A new outfit gets the id the avatar's outfits have in the data, by its number.
			GSFAddOutfitSvc.GSFResponse outfit = new GSFAddOutfitSvc.GSFResponse();
			outfit.outfitNo = ((GSFAddOutfitSvc.GSFRequest)request.Body).outfitNo;
			outfit.playerAvatarOutfitId = new GSFOID(4, 112, 0, outfit.outfitNo);
			return Response(header, outfit);
		case GSFUserMessageTypes.GET_AVATAR_ITEMS:
			GSFGetAvatarItemsSvc.GSFResponse avatar = (GSFGetAvatarItemsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			List<GSFPlayerItem> owned = ((GSFGetInventoryObjectsSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_INVENTORY_OBJECTS, typeof(GSFGetInventoryObjectsSvc.GSFResponse))).playerItems;
			if (owned != null)
			{
				avatar.avatarItems.AddRange(owned.FindAll(i => connection.worn.Exists(w => w == i.oid)));
			}
			return Response(header, avatar);
		case GSFUserMessageTypes.GET_PLAYER_MISSION_DETAIL:
			return Response(header, ZonePeople.Detail((GSFGetPlayerMissionsSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_PLAYER_MISSIONS, typeof(GSFGetPlayerMissionsSvc.GSFResponse)), ((GSFGetPlayerMissionDetailSvc.GSFRequest)request.Body).playerMissionID));
		case GSFUserMessageTypes.GET_RULE_INSTANCE_INFO_LIST:
			return Response(header, ZonePeople.ForEach((GSFGetRuleInstanceInfoListSvc.GSFResponse)mData.Response(header.msgType, responseType), ((GSFGetRuleInstanceInfoListSvc.GSFRequest)request.Body).objectIDs));
		case GSFUserMessageTypes.GET_NPCS:
			return Response(header, ZonePeople.Named((GSFGetPlayerNpcsSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_PLAYER_NPCS, typeof(GSFGetPlayerNpcsSvc.GSFResponse)), (GSFGetNpcsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body), ((GSFGetNpcsSvc.GSFRequest)request.Body).npcIDs));
		case GSFUserMessageTypes.ACCEPT_QUEST:
			ZonePeople.Accepted(((GSFAcceptQuestSvc.GSFRequest)request.Body).playerQuestID);
			// A team quest's accept is accepted (its group's start, MultiplayerQuestController.cs:458);
			// other accepts keep the empty answer.
			if (!TeamQuests().Exists(q => q.oid == ((GSFAcceptQuestSvc.GSFRequest)request.Body).questID))
			{
				return Response(header, Fill(new GSFAcceptQuestSvc.GSFResponse(), request.Body));
			}
			break;
		case GSFUserMessageTypes.GET_QUEST_FROM_PARENT:
			// A team quest's hierarchy asks for the first team quest in it (a building's trigger,
			// MultiplayerQuestTrigger.cs:80-82); any other hierarchy (the trading post's) for the quest of the data file.
			string hierarchy = ((GSFGetQuestFromParentSvc.GSFRequest)request.Body).parentHierarchy;
			GSFGetQuestFromParentSvc.GSFResponse team = new GSFGetQuestFromParentSvc.GSFResponse();
			team.quest = string.IsNullOrEmpty(hierarchy) ? null : TeamQuests().Find(q => InHierarchies(q, new List<string>() { hierarchy }));
			if (team.quest == null && string.IsNullOrEmpty(hierarchy))
			{
				// An NPC offers the first of its quests that the player has not completed and has
				// abandoned the fewest times, so that a quit task (NPCController.cs:831 asks again)
				// moves on to the next; a quest with no id says it offers none (NPCController.cs:1671).
				List<long> abandoned = PlayerEntry(mAbandoned, connection.playerId);
				HashSet<long> completed = PlayerEntry(mCompleted, connection.playerId);
				team.quest = NpcQuests(((GSFGetQuestFromParentSvc.GSFRequest)request.Body).parentId).FindAll(q => !completed.Contains(q.oid.ToLong()))
					.OrderBy(q => abandoned.FindAll(id => id == q.oid.ToLong()).Count).FirstOrDefault() ?? new GSFQuest();
			}
			if (team.quest != null)
			{
				return Response(header, team);
			}
			break;
		case GSFUserMessageTypes.GET_STORE_ITEMS:
			// The asked store's items (the world shop's spin of the prize wheel, WheelGameManager.cs:336).
			GSFGetStoreItemsSvc.GSFResponse shelf = (GSFGetStoreItemsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			shelf.storeItems = shelf.storeItems.FindAll(i => i.storeID == ((GSFGetStoreItemsSvc.GSFRequest)request.Body).storeID);
			return Response(header, shelf);
		case GSFUserMessageTypes.GET_PLAYER_QUESTS_BY_QUEST_IDS:
			// The player quests of the asked NPC quests, of the number CREATE_QUEST gives them.
			GSFGetPlayerQuestsByQuestIdsSvc.GSFResponse byIds = (GSFGetPlayerQuestsByQuestIdsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			foreach (GSFOID questId in ((GSFGetPlayerQuestsByQuestIdsSvc.GSFRequest)request.Body).questIds)
			{
				if (questId != null && NpcQuest(questId) != null)
				{
					GSFPlayerQuest playerQuest = new GSFPlayerQuest();
					playerQuest.oid = new GSFOID(4, 53, 0, questId.ObjectNumber);
					playerQuest.playerId = connection.playerId;
					playerQuest.quest = NpcQuest(questId);
					byIds.playerQuests.Add(playerQuest);
				}
			}
			return Response(header, byIds);
		case GSFUserMessageTypes.ABANDON_QUEST:
			// A quit or failed quest goes behind its NPC's others in the offer above, and is not
			// completed, though its rules were met before it was given up (Sandy's three shells,
			// then her pearl's game lost).
			GSFOID quit = ((GSFAbandonQuestSvc.GSFRequest)request.Body).questID;
			if (quit != null)
			{
				PlayerEntry(mAbandoned, connection.playerId).Add(quit.ToLong());
				PlayerEntry(mCompleted, connection.playerId).Remove(quit.ToLong());
			}
			break;
		case GSFUserMessageTypes.CREATE_QUEST:
			// An NPC's quest becomes a player quest of its own number, so that two run side by side.
			GSFOID created = ((GSFCreateQuestSvc.GSFRequest)request.Body).questID;
			if (created != null && NpcQuest(created) != null)
			{
				GSFCreateQuestSvc.GSFResponse playerQuest = new GSFCreateQuestSvc.GSFResponse();
				playerQuest.playerQuestId = new GSFOID(4, 53, 0, created.ObjectNumber);
				return Response(header, playerQuest);
			}
			if (TeamQuests().Exists(q => q.oid == created))
			{
				// A team quest is played in its own instance, a location the loader enters with the
				// player quest as its building (MultiplayerGameLoader.cs:43-46).
				GSFCreateQuestSvc.GSFResponse teamQuest = (GSFCreateQuestSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
				teamQuest.isLocation = true;
				return Response(header, teamQuest);
			}
			break;
		case GSFUserMessageTypes.GET_RULE_INSTANCE_INFO:
			GSFGetRuleInstanceInfoSvc.GSFResponse rules = (GSFGetRuleInstanceInfoSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			rules.property = Rules(((GSFGetRuleInstanceInfoSvc.GSFRequest)request.Body).templateID);
			return Response(header, rules);
		case GSFUserMessageTypes.ADD_QUEST_ITEM:
			GSFAddQuestItemSvc.GSFRequest collected = (GSFAddQuestItemSvc.GSFRequest)request.Body;
			// A prize wheel's spin spent or prize won (PrizeWheels) counts toward no rule.
			if (mWheels.Added(connection.playerId, collected, Rules(collected.questId), mHomes))
			{
				break;
			}
			if (ZonePeople.Collected(connection.playerId, Rules(collected.questId), collected) && collected.questId != null)
			{
				PlayerEntry(mCompleted, connection.playerId).Add(collected.questId.ToLong());
			}
			Redeemed(connection, collected);
			break;
		case GSFUserMessageTypes.HEARTBEAT:
			return Response(header, ZonePeople.Beat(connection.playerId, (GSFHeartbeatSvc.GSFResponse)mData.Response(header.msgType, responseType)));
		case GSFUserMessageTypes.GET_QUEST_ITEMS:
			// The items collected in the player quest asked about.
			GSFGetQuestItemsSvc.GSFResponse items = (GSFGetQuestItemsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			items.playerQuestObjects.RemoveAll(o => o.playerQuestId != ((GSFGetQuestItemsSvc.GSFRequest)request.Body).playerQuestId);
			return Response(header, items);
		case GSFUserMessageTypes.ENTER_BUILDING:
			// Entering a zone's instance with no building named enters the open zone, whose
			// building is the instance itself (USWorldEventRoot.cs:96 waits for that).
			GSFEnterBuildingSvc.GSFResponse entered = (GSFEnterBuildingSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			if (entered.buildingID == null)
			{
				entered.buildingID = ((GSFEnterBuildingSvc.GSFRequest)request.Body).locID;
			}
			return Response(header, entered);
		case GSFUserMessageTypes.GET_RULE_INFO:
			// A CMS mission's rule info is its own rule property: the egg hunt's redeem awards
			// (WorldEventController.cs:125-140).
			GSFQuest ruled = CmsMission(((GSFGetRuleInfoSvc.GSFRequest)request.Body).objectID);
			if (ruled != null)
			{
				GSFGetRuleInfoSvc.GSFResponse info = new GSFGetRuleInfoSvc.GSFResponse();
				info.objectID = ruled.oid;
				info.property = ruled.ruleProperty;
				return Response(header, info);
			}
			break;
		case GSFUserMessageTypes.GET_ASSETS_BY_OIDS:
			// The data's assets of the ids asked for, in the order asked (LoadMobQuestAssets.cs:170-174 reads the
			// first; a team quest's instance, LoadMultiplayerInstance.cs:21).
			List<GSFAssetContainer> known = ((GSFGetAssetsByOIDsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body)).assets;
			GSFGetAssetsByOIDsSvc.GSFResponse assets = new GSFGetAssetsByOIDsSvc.GSFResponse();
			assets.assets = new List<GSFAssetContainer>();
			foreach (GSFOID id in ((GSFGetAssetsByOIDsSvc.GSFRequest)request.Body).oids ?? new List<GSFOID>())
			{
				assets.assets.AddRange(known.FindAll(a => a.oid == id));
			}
			return Response(header, assets);
		case GSFUserMessageTypes.GET_OTHER_PLAYER_DETAILS:
			return Response(header, ZonePeople.Details((GSFGetOtherPlayerDetailsSvc.GSFResponse)mData.Response(header.msgType, responseType), ((GSFGetOtherPlayerDetailsSvc.GSFRequest)request.Body).playerID));
		case GSFUserMessageTypes.COMPLETE_QUEST:
			// A collection's redeem (CollectionsManager.cs:403) closes a complete one (COMPLETED) with
			// its gifts, the awards of its rule, and it stays closed; another state cannot be redeemed.
			// Each gift goes to the player's inventory as the wheel's prizes do, answered with the player
			// item the client hands on (USSelectCollectionsCategory.cs:144-147).
			GSFPlayerQuest collection = Closed(connection.playerId, ((GSFGetPlayerMissionsSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_PLAYER_MISSIONS, typeof(GSFGetPlayerMissionsSvc.GSFResponse))).playerMissions).Find(m => m.oid == ((GSFCompleteQuestSvc.GSFRequest)request.Body).playerQuestId);
			if (collection != null && InHierarchies(collection.quest, new List<string>() { "Activity.Collection" }))
			{
				if (collection.questStateName != GSFQuestState.GSFValue.COMPLETED.ToString())
				{
					return Error(header, GSFResultCode.APP, GSFAppCode.STATE, "Not complete: " + collection.questStateName);
				}
				PlayerEntry(mClosed, connection.playerId).Add(collection.oid.ToLong());
				GSFCompleteQuestSvc.GSFResponse redeemed = new GSFCompleteQuestSvc.GSFResponse();
				redeemed.isCompleted = true;
				redeemed.awardSet = RulePropertyParser.GetAwards(collection.quest.ruleProperty, collection.quest.oid).ConvertAll(gift =>
				{
					GSFQuestAwardElement award = new GSFQuestAwardElement();
					award.oid = gift.oid;
					award.delta = gift.amount;
					award.playerItem = mHomes.Give(connection.playerId, gift.oid, gift.amount);
					return award;
				});
				return Response(header, redeemed);
			}
			break;
		case GSFUserMessageTypes.FIND_PLAYER_BY_NICKNAME:
			// The data's players whose world name (in their details) is the name asked, each with
			// its online status.
			GSFFindPlayerByNicknameSvc.GSFResponse found = (GSFFindPlayerByNicknameSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			for (int i = found.players.Count - 1; i >= 0; i--)
			{
				GSFOtherPlayerDetails details = ZonePeople.Details((GSFGetOtherPlayerDetailsSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_OTHER_PLAYER_DETAILS, typeof(GSFGetOtherPlayerDetailsSvc.GSFResponse)), found.players[i].oid).otherPlayerDetails;
				if (details == null || !string.Equals(details.worldName, ((GSFFindPlayerByNicknameSvc.GSFRequest)request.Body).nickname, StringComparison.OrdinalIgnoreCase))
				{
					found.players.RemoveAt(i);
					found.onlineStatuses.RemoveAt(i);
				}
			}
			return Response(header, found);
		case GSFUserMessageTypes.GET_RULE_INSTANCE_DATA:
			// A prize wheel's player quest: its prizes and the spins the player holds (PrizeWheels).
			GSFOID wheelQuest = ((GSFGetRuleInstanceDataSvc.GSFRequest)request.Body).instanceID;
			GSFGetRuleInstanceDataSvc.GSFResponse wheel = new GSFGetRuleInstanceDataSvc.GSFResponse();
			wheel.property = mWheels.Registered(connection.playerId, wheelQuest, PlayerQuestRules(wheelQuest));
			if (wheel.property != null)
			{
				return Response(header, wheel);
			}
			break;
		case GSFUserMessageTypes.GET_RULE_COUNT_LIST:
			// Each expression's count on its prize wheel, in the order asked (its spins, timer flag
			// and time to the next spin, WheelGameManager.cs:144-153); other items have none.
			GSFGetRuleCountListSvc.GSFRequest counted = (GSFGetRuleCountListSvc.GSFRequest)request.Body;
			GSFGetRuleCountListSvc.GSFResponse counts = new GSFGetRuleCountListSvc.GSFResponse();
			counts.itemPairs = new List<GSFOIDLongPair>();
			for (int i = 0; i < counted.items.Count; i++)
			{
				GSFOIDLongPair count = new GSFOIDLongPair();
				count.a = counted.items[i];
				count.b = mWheels.Count(connection.playerId, counted.items[i], PlayerQuestRules(counted.items[i]), counted.expressions[i]);
				if (count.b != null)
				{
					counts.itemPairs.Add(count);
				}
			}
			return Response(header, counts);
		case GSFUserMessageTypes.UPDATE_AVATAR_NAME:
			GSFUpdateAvatarNameSvc.GSFRequest rename = (GSFUpdateAvatarNameSvc.GSFRequest)request.Body;
			PlayerEntry(mNames, connection.playerId)[rename.playerAvatarID.ToLong()] = rename.avatarName;
			break;
		case GSFUserMessageTypes.GET_AVATARS:
			GSFGetAvatarsSvc.GSFResponse pets = (GSFGetAvatarsSvc.GSFResponse)Fill(mData.Response(header.msgType, responseType), request.Body);
			Renamed(connection.playerId, pets.avatars);
			return Response(header, pets);
		case GSFUserMessageTypes.GET_PLAYER_NPCS:
			return Response(header, Fill(ZonePeople.InZone((GSFGetPlayerNpcsSvc.GSFResponse)mData.Response(header.msgType, responseType), ((GSFGetPlayerNpcsSvc.GSFRequest)request.Body).zoneID), request.Body));
		// The player's home: its placed items, its inventory and its votes (PlayerHomes).
		case GSFUserMessageTypes.GET_MAZE_ITEMS:
			GSFGetMazeItemsSvc.GSFRequest maze = (GSFGetMazeItemsSvc.GSFRequest)request.Body;
			return Response(header, mHomes.MazeItems(maze.playerID ?? connection.playerId, maze.playerMazeID));
		case GSFUserMessageTypes.GET_INVENTORY_OBJECTS:
			return Response(header, mHomes.Inventory(connection.playerId));
		case GSFUserMessageTypes.PLACE_MAZE_ITEM:
			GSFPlaceMazeItemSvc.GSFResponse placed = new GSFPlaceMazeItemSvc.GSFResponse();
			placed.isUpdated = mHomes.Place(connection.playerId, (GSFPlaceMazeItemSvc.GSFRequest)request.Body);
			return Response(header, placed);
		case GSFUserMessageTypes.REMOVE_MAZE_ITEM:
			GSFRemoveMazeItemSvc.GSFResponse removed = new GSFRemoveMazeItemSvc.GSFResponse();
			removed.isUpdated = mHomes.Remove(connection.playerId, ((GSFRemoveMazeItemSvc.GSFRequest)request.Body).inventoryID);
			return Response(header, removed);
		case GSFUserMessageTypes.REMOVE_AND_DETACH_MAZE_ITEM:
			GSFRemoveAndDetachMazeItemSvc.GSFResponse detached = new GSFRemoveAndDetachMazeItemSvc.GSFResponse();
			detached.isUpdated = mHomes.Remove(connection.playerId, ((GSFRemoveAndDetachMazeItemSvc.GSFRequest)request.Body).inventoryID);
			return Response(header, detached);
		case GSFUserMessageTypes.CREATE_PLAYER_VOTED:
			GSFCreatePlayerVotedSvc.GSFResponse home = new GSFCreatePlayerVotedSvc.GSFResponse();
			home.playerVoted = mHomes.Votes(connection.playerId, ((GSFCreatePlayerVotedSvc.GSFRequest)request.Body).instanceID, false, out home.canVote);
			return Response(header, home);
		case GSFUserMessageTypes.VOTE_ON_PLAYER_VOTED:
			GSFVoteOnPlayerVotedSvc.GSFResponse vote = new GSFVoteOnPlayerVotedSvc.GSFResponse();
			vote.playerVoted = mHomes.Votes(connection.playerId, ((GSFVoteOnPlayerVotedSvc.GSFRequest)request.Body).instanceID, true, out vote.canVote);
			return Response(header, vote);
		}
		return Response(header, Fill(mData.Response(header.msgType, responseType), request.Body));
	}

	/// <summary>
	/// A mission belongs to a hierarchy ("Activity.Achievement") when its rule's components start
	/// with that path; a request naming no hierarchy, or a mission whose rule names no path, takes
	/// every one.
	/// </summary>
	internal static bool InHierarchies(GSFQuest quest, List<string> hierarchies)
	{
		if (hierarchies == null || hierarchies.Count == 0 || quest == null || quest.ruleProperty == null || quest.ruleProperty.components == null)
		{
			return true;
		}
		string path = string.Join(".", quest.ruleProperty.components) + ".";
		return hierarchies.Exists(h => path.StartsWith(h + "."));
	}

	/// <summary>The data's CMS mission (GET_CMS_MISSIONS) of that id, or null.</summary>
	private GSFQuest CmsMission(GSFOID id)
	{
		return ((GSFGetCmsMissionsSvc.GSFResponse)Fill(mData.Response(GSFUserMessageTypes.GET_CMS_MISSIONS, typeof(GSFGetCmsMissionsSvc.GSFResponse)), new object())).missions.Find(m => m.oid == id);
	}

	/// <summary>
	/// A redeem of the egg hunt (an ADD_QUEST_ITEM taking eggs away, USWorldEventRedeemDlg.cs:217)
	/// gets the first award of its row ("AR Redeem N EasterEggs" in the mission's rule property), as
	/// an AwardOffered notification from the player quest with the player's next heartbeat.
	/// </summary>
	private void Redeemed(Connection connection, GSFAddQuestItemSvc.GSFRequest item)
	{
		GSFQuest mission = CmsMission(item.questId);
		if (mission == null || item.count >= 0)
		{
			return;
		}
		GSFRuleProperty row = RulePropertyParser.FindRulePropertyByPropertyName(mission.ruleProperty, "Name", "AR Redeem " + -item.count + " EasterEggs");
		List<RulePropertyParser.RuledAsset> awards = RulePropertyParser.GetAwards(row, mission.oid);
		if (awards.Count == 0)
		{
			return;
		}
		GSFPlayerNotify award = new GSFPlayerNotify();
		award.toPlayerID = connection.playerId;
		award.notificationID = new GSFOID(4, 0, 0, (long)NotificationTypes.AwardOffered);
		award.sendingObjectID = item.playerQuestId;
		award.objectID = awards[0].oid;
		award.objectID2 = awards[0].oid;
		award.quantity = awards[0].amount;
		ZonePeople.Push(connection.playerId, award);
	}

	/// <summary>The quests of the NPC of that id, in the order it offers them.</summary>
	private List<GSFQuest> NpcQuests(GSFOID npcId)
	{
		List<GSFQuest> quests;
		return npcId != null && mData.npcQuests.TryGetValue(npcId.ToLong(), out quests) ? quests : new List<GSFQuest>();
	}

	private GSFQuest NpcQuest(GSFOID questId)
	{
		foreach (List<GSFQuest> quests in mData.npcQuests.Values)
		{
			GSFQuest quest = quests.Find(q => q.oid == questId);
			if (quest != null)
			{
				return quest;
			}
		}
		return null;
	}

	/// <summary>The rule property of the quest of that id: its own, or the data file's GET_RULE_INSTANCE_INFO.</summary>
	private GSFRuleProperty Rules(GSFOID questId)
	{
		GSFRuleProperty rules;
		return questId != null && mData.questRules.TryGetValue(questId.ToLong(), out rules) ? rules : ((GSFGetRuleInstanceInfoSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_RULE_INSTANCE_INFO, typeof(GSFGetRuleInstanceInfoSvc.GSFResponse))).property;
	}

	/// <summary>The rule property of a player quest's quest (CREATE_QUEST gives it the quest's number).</summary>
	private GSFRuleProperty PlayerQuestRules(GSFOID playerQuestId)
	{
		return Rules(playerQuestId == null || playerQuestId.ObjectType != 53 ? null : new GSFOID(4, 15, 0, playerQuestId.ObjectNumber));
	}

	/// <summary>The missions, those the player has closed since (a collection redeemed) CLOSED; a session not logged in has none.</summary>
	private List<GSFPlayerQuest> Closed(GSFOID playerId, List<GSFPlayerQuest> missions)
	{
		HashSet<long> closed = playerId == null ? new HashSet<long>() : PlayerEntry(mClosed, playerId);
		missions.FindAll(m => closed.Contains(m.oid.ToLong())).ForEach(m => m.questStateName = GSFQuestState.GSFValue.CLOSED.ToString());
		return missions;
	}

	/// <summary>The avatars the player has renamed take their new names; a session not logged in has none.</summary>
	private void Renamed(GSFOID playerId, List<GSFPlayerAvatar> avatars)
	{
		Dictionary<long, string> names = playerId == null ? new Dictionary<long, string>() : PlayerEntry(mNames, playerId);
		foreach (GSFPlayerAvatar avatar in avatars)
		{
			string name;
			if (avatar != null && avatar.oid != null && names.TryGetValue(avatar.oid.ToLong(), out name))
			{
				avatar.name = name;
			}
		}
	}

	/// <summary>
	/// The player's entry of a table kept by player, made empty the first time it is asked for; the
	/// table is locked, and an entry is read and written by its player's own session only.
	/// </summary>
	private static T PlayerEntry<T>(Dictionary<long, T> table, GSFOID playerId) where T : new()
	{
		lock (table)
		{
			T entry;
			if (!table.TryGetValue(playerId.ToLong(), out entry))
			{
				entry = table[playerId.ToLong()] = new T();
			}
			return entry;
		}
	}

	/// <summary>The player's items: the data file's GET_INVENTORY_OBJECTS.</summary>
	private List<GSFPlayerItem> Owned()
	{
		return ((GSFGetInventoryObjectsSvc.GSFResponse)Fill(mData.Response(GSFUserMessageTypes.GET_INVENTORY_OBJECTS, typeof(GSFGetInventoryObjectsSvc.GSFResponse)), new object())).playerItems;
	}

	/// <summary>The stores' items: the data file's GET_ALL_STORE_ITEMS.</summary>
	private List<GSFStoreItem> StoreItems()
	{
		return ((GSFGetAllStoreItemsSvc.GSFResponse)Fill(mData.Response(GSFUserMessageTypes.GET_ALL_STORE_ITEMS, typeof(GSFGetAllStoreItemsSvc.GSFResponse)), new object())).storeItems;
	}

	/// <summary>
	/// The team (multiplayer) quests: the data file's GET_QUEST_ALL_FROM_PARENT.
	/// </summary>
	private List<GSFQuest> TeamQuests()
	{
		return ((GSFGetQuestAllFromParentSvc.GSFResponse)mData.Response(GSFUserMessageTypes.GET_QUEST_ALL_FROM_PARENT, typeof(GSFGetQuestAllFromParentSvc.GSFResponse))).quests;
	}

	/// <summary>
	/// A line sent to a channel (not to one player) comes back to the players' sessions as the
	/// channel's chat notify, from its sender.
	/// </summary>
	private void EchoChat(Connection sender, GSFSendMessageSvc.GSFRequest chat)
	{
		if (chat.recipientId != null)
		{
			return;
		}
		GSFChatNotify notify = new GSFChatNotify(chat.message, chat.typeId, chat.playerChatGroupId, sender.playerId, new List<string>(), 0);
		Notify(notify, connection => !connection.sync && connection.playerId != null);
	}

	/// <summary>
	/// An answer's lists and maps are empty rather than null, and a field the request has too
	/// (the same name and type) answers with the request's value where the data file gives none.
	/// </summary>
	private static object Fill(object response, object request)
	{
		foreach (FieldInfo field in response.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.GetValue(response) != null)
			{
				continue;
			}
			FieldInfo asked = request.GetType().GetField(field.Name, BindingFlags.Public | BindingFlags.Instance);
			if (asked != null && asked.FieldType == field.FieldType)
			{
				field.SetValue(response, asked.GetValue(request));
			}
			else if (field.FieldType.IsGenericType && (field.FieldType.GetGenericTypeDefinition() == typeof(List<>) || field.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				field.SetValue(response, Activator.CreateInstance(field.FieldType));
			}
		}
		return response;
	}

	/// <summary>
	/// The name and password must match an account of the data file; a wrong one gets the result
	/// code APP with the application code AuthenticationErrorCode.IncorrectPassword.
	/// </summary>
	private GSFMessage Login(Connection connection, MessageHeader header, GSFLoginSvc.GSFRequest login)
	{
		ServerData.Account account = mData.FindAccount(login.loginID);
		if (account == null || account.password != login.password)
		{
			return Error(header, (int)GSFErrorCodes.ResultCodeError.APP, (int)AuthenticationErrorCode.IncorrectPassword, "Incorrect name or password");
		}
		GSFLoginSvc.GSFResponse response = (GSFLoginSvc.GSFResponse)ServerData.ToObject(account.login, typeof(GSFLoginSvc.GSFResponse));
		response.sessionID = new GSFOID(4, (byte)MelsaVoObjectTypes.SESSION, 0, Interlocked.Increment(ref mNextSession));
		response.currentServerTime = DateTime.UtcNow;
		response.cnl = login.cnl;
		connection.playerId = response.player.oid;
		Renamed(connection.playerId, new List<GSFPlayerAvatar>() { response.player.activePlayerAvatar });
		// The settings the player saved come back with the player's info (OptionsLoader.cs:59-70).
		lock (mSettings)
		{
			Dictionary<string, string> saved;
			if (response.playerInfoTO != null && mSettings.TryGetValue(connection.playerId.ToLong(), out saved))
			{
				response.playerInfoTO.playerSettings = new List<GSFPlayerSetting>();
				foreach (KeyValuePair<string, string> s in saved)
				{
					GSFPlayerSetting kept = new GSFPlayerSetting();
					kept.playerID = connection.playerId;
					kept.settingName = s.Key;
					kept.value = s.Value;
					response.playerInfoTO.playerSettings.Add(kept);
				}
			}
		}
		return Response(header, response);
	}

	/// <summary>
	/// The sync session logs in with GSFSyncLoginSvc (uid = the player's id, token = the
	/// syncServerToken INIT_LOCATION gave that player); other sync calls get empty answers.
	/// </summary>
	private GSFMessage AnswerSync(Connection connection, MessageHeader header, GSFIExternalizable body, Type responseType)
	{
		if (header.msgType == GSFSyncMessageTypes.LOGIN)
		{
			GSFSyncLoginSvc.GSFRequest login = (GSFSyncLoginSvc.GSFRequest)body;
			string token;
			bool known;
			lock (mSyncTokens)
			{
				known = login.uid != null && mSyncTokens.TryGetValue(login.uid.ToLong(), out token) && token == login.token;
			}
			if (!known)
			{
				return Error(header, GSFResultCode.APP, (int)GSFErrorCodes.SyncServiceErrors.USER_UNKNOWN, "Unknown sync login");
			}
			connection.playerId = login.uid;
		}
		return Response(header, Fill(ServerData.Create(responseType), body));
	}

	private static GSFMessage Response(MessageHeader request, object body)
	{
		return new OutgoingResponse(Reply(request), (GSFIExternalizable)body);
	}

	private static GSFMessage Error(MessageHeader request, int resultCode, int appCode, string appString)
	{
		ResponseHeader header = Reply(request);
		header.resultCode = resultCode;
		header.appCode = appCode;
		header.appString = appString;
		return new OutgoingResponse(header, null);
	}

	private static ResponseHeader Reply(MessageHeader request)
	{
		ResponseHeader header = new ResponseHeader();
		header.flags = (int)Flag.RESPONSE;
		header.svcClass = request.svcClass;
		header.msgType = request.msgType;
		header.requestId = request.requestId;
		return header;
	}

	private class Connection
	{
		public readonly TcpClient client;
		public readonly bool sync;
		public readonly GSFBitProtocolCodec codec = new GSFBitProtocolCodec(new IncomingFactory());
		public GSFOID playerId;
		public readonly List<GSFOID> worn = new List<GSFOID>();

		public Connection(TcpClient client, bool sync)
		{
			this.client = client;
			this.sync = sync;
		}

		/// <summary>
		/// One frame as GSFSession writes it: the length (payload + 1), the payload, a 0 byte.
		/// </summary>
		public void Write(GSFMessage message)
		{
			MemoryStream payload = new MemoryStream();
			codec.WriteMessage(message, new BinaryWriter(payload));
			MemoryStream frame = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(frame);
			codec.WriteLength((uint)payload.Length + 1, writer);
			writer.Write(payload.ToArray());
			writer.Write((byte)0);
			lock (this)
			{
				try
				{
					client.GetStream().Write(frame.ToArray(), 0, (int)frame.Length);
				}
				catch (IOException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}
	}

	/// <summary>
	/// Reads a request's body as its service's GSFRequest; other messages keep no body.
	/// </summary>
	private class IncomingFactory : GSFBitProtocolCodec.IMessageFactory
	{
		public GSFMessage BuildMessage(MessageHeader header)
		{
			Type service = header.IsRequest ? AWMessageFactory.FindService(header.svcClass, header.msgType) : null;
			return new IncomingMessage(header, service == null ? null : service.GetNestedType("GSFRequest"));
		}
	}

	private class IncomingMessage : GSFMessage
	{
		private readonly Type mBodyType;
		public GSFIExternalizable Body;

		public IncomingMessage(MessageHeader header, Type bodyType) : base(header)
		{
			mBodyType = bodyType;
		}

		/// <summary>
		/// Request classes need not have a parameterless constructor, so the body is made without
		/// one and then read as the codec reads any object: a null bit, then its members. A body
		/// that does not read as its service's request is left null and gets an error answer.
		/// </summary>
		public override void DeserializeMembers(GSFIProtocol.ProtocolType protocol, GSFIProtocolInput input)
		{
			if (mBodyType == null || input.ReadBool())
			{
				return;
			}
			GSFIExternalizable body = (GSFIExternalizable)RuntimeHelpers.GetUninitializedObject(mBodyType);
			try
			{
				body.DeserializeMembers(protocol, input);
				body.OnDeserialized(protocol);
				Body = body;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Unreadable " + mBodyType + ": " + e.Message);
			}
		}
	}

	/// <summary>
	/// MessageHeader writes what a request carries; a response adds its result code, application
	/// code and, with an application code, its string, in the order MessageHeader reads them.
	/// </summary>
	private class ResponseHeader : MessageHeader, GSFIExternalizable
	{
		public new void SerializeMembers(GSFIProtocol.ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(resultCode);
			output.Write(appCode);
			if (appCode != 0)
			{
				output.Write(appString);
			}
		}
	}

	private class OutgoingResponse : GSFMessage
	{
		private readonly GSFIExternalizable mBody;

		public OutgoingResponse(MessageHeader header, GSFIExternalizable body) : base(header)
		{
			mBody = body;
		}

		public override void SerializeMembers(GSFIProtocol.ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			if (header.resultCode == 0)
			{
				output.Write(mBody);
			}
		}
	}
}
