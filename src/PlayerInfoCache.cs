using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared cache of other players' details keyed by id, asking the server only when an entry is
/// missing, outdated or has no name, and joining simultaneous requests for the same id into one
/// call.
/// </summary>
public class PlayerInfoCache : BaseCommunicationManager
{
	#region Singleton
	public static readonly PlayerInfoCache Instance = new PlayerInfoCache();
	#endregion
	#region Interface
	/// <summary>
	/// Upper bound on cached players; passing it drops the least recently used entry, one per
	/// server response.
	/// </summary>
	public int MaxNumber = 400;
	#region PlayerInfo
	public class PlayerInfo
	{
		public GSFOtherPlayerDetails details;
		public GSFOID playerId
		{
			get
			{
				return details != null ? details.playerAvatar.playerID : null;
			}
		}
		/// <summary>
		/// Read by RemoveOldest; ReturnCallback refreshes it on each delivery.
		/// </summary>
		public DateTime lastAccessed = DateTime.Now;
		public long version;
	}
	private class PlayerInfoRequest
	{
		public PlayerInfoRequest(PlayerInfoHandler handler, object[] parameters)
		{
			this.handler = handler;
			this.parameters = parameters;
		}
		public PlayerInfoHandler handler;
		public object[] parameters;
	}
	public delegate void PlayerInfoHandler(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters);
	public delegate void OnPlayerExternalSite(List<GSFPlayerExternalSite> externalSites, params object[] parameters);
	/// <summary>
	/// Handlers waiting for an in-flight request; a key being present means a request for that id
	/// is already out.
	/// </summary>
	private Dictionary<GSFOID, List<PlayerInfoRequest>> mPlayerRequests = new Dictionary<GSFOID, List<PlayerInfoRequest>>();

	private Dictionary<GSFOID, PlayerInfo> mPlayerInfo = new Dictionary<GSFOID, PlayerInfo>();
	#endregion
	#endregion
	#region Public Interface
	public void Start()
	{
		NotificationService<Notification>.AddListener(NotificationTypes.StatusChanged.ToString(), OnStatusChanged);
	}

	public void Stop()
	{
		NotificationService<Notification>.RemoveListener(NotificationTypes.StatusChanged.ToString(), OnStatusChanged);
		mPlayerInfo.Clear();
		mPlayerRequests.Clear();
	}

	private void OnStatusChanged(Notification note)
	{
		// Refreshes only players already cached, with version -1 so the fetch is forced and no
		// handler is called.
		if (mPlayerInfo.ContainsKey(note.fromPlayerId) == true)
		{
			GetPlayerDetails(note.fromPlayerId, -1, null);
		}
	}
	/// <summary>
	/// Use this interface function to get player details for a specific player.
	/// It will call your provided handler function after it captures the player details, but will
	/// assume that the details are not dynamic over time, so will assume that regardless of the
	/// amount of time that passes between calls, if the details for a specified player have already
	/// been fetched, it will use those first before calling the server again.
	/// </summary>
	/// <param name="playerID"></param>
	/// <param name="handler"></param>
	public void GetPlayerDetails(GSFOID playerID, PlayerInfoHandler handler, params object[] parameters)
	{
		GetPlayerDetails(playerID, 0, handler, parameters);
	}
	/// <summary>
	/// Use this interface function to get player details for a specific player.
	/// It will call your provided handler function after it captures the player details, but will
	/// assume that the details are not dynamic over time, so will assume that regardless of the
	/// amount of time that passes between calls, if the details for a specified player have already
	/// been fetched, it will use those first before calling the server again.
	///
	/// Player information versions force a re-fetch of the player information. -1 always fetches,
	/// 0 never fetches. Otherwise, the client will request the player information if the versions
	/// do not match.
	/// </summary>
	/// <param name="playerID"></param>
	/// <param name="version"></param>
	/// <param name="handler"></param>
	public void GetPlayerDetails(GSFOID playerID, long version, PlayerInfoHandler handler, params object[] parameters)
	{
		PlayerInfo details = GetCachedDetails(playerID);
		// A needed fetch replaces the entry with an empty one first, so readers see null details
		// until the response arrives.
		if (version == -1 || details == null || details.version < version || details.details == null || string.IsNullOrEmpty(details.details.playerName) == true)
		{
			PlayerInfo player = new PlayerInfo();
			player.version = version;
			// -1 forces this fetch but is stored as 0, so later calls with version 0 do not fetch
			// again.
			if (player.version == -1)
				player.version = 0;
			mPlayerInfo[playerID] = player;
			GetServerDetails(playerID, handler, parameters);
		}
		else
		{
			ReturnCallback(playerID, details, handler, parameters);
		}
	}
	/// <summary>
	/// Gets the external sites of a specific player from the player details and passes them
	/// to the provided handler, together with the given parameters.
	/// </summary>
	/// <param name="otherPlayerId"></param>
	/// <param name="handler"></param>
	public void GetPlayerExternalSite(GSFOID otherPlayerId, OnPlayerExternalSite handler, params object[] parameters)
	{
		// The caller's parameters and handler are packed as items 0 and 1 of the inner parameters,
		// which the matching handler unpacks.
		GetPlayerDetails(otherPlayerId, 0, GetPlayerExternalSiteHandler, parameters, handler);
	}
	private void GetPlayerExternalSiteHandler(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
	{
		OnPlayerExternalSite handler = (OnPlayerExternalSite)parameters[1];
		if (handler != null)
		{
			if (details != null)
			{
				handler.Invoke(details.externalSites, (object[])parameters[0]);
			}
			else
			{
				handler.Invoke(null, (object[])parameters[0]);
			}
		}
	}
	/// <summary>
	/// This should be the first function called to discover if the details are already available
	/// for a given player, and return with the details if they are. Otherwise, it will return
	/// with a null details so the details can be fetched, or call this for new details to control
	/// whether or not the fetch happens.
	/// </summary>
	public PlayerInfo GetCachedDetails(GSFOID oid)
	{
		if (null == oid)
		{
			Debug.LogError("Player OID is null.");
			return null;
		}
		if (mPlayerInfo.ContainsKey(oid))
		{
			return mPlayerInfo[oid];
		}
		return null;
	}
	/// <summary>
	/// This function will remove the cached player details so that the next request for
	/// player details will force a retrieval of the player details from the GSF server.
	/// </summary>
	/// <param name="oid"></param>
	private void RemoveCachedDetails(GSFOID oid)
	{
		if (mPlayerInfo.ContainsKey(oid))
		{
			mPlayerInfo.Remove(oid);
		}
	}
	/// <summary>
	/// This function will call the server to retrieve the details for the player, and when the response is
	/// returned, it will call the provided handler for the player information. The service call made should be
	/// in the error state, and the handler should be forward on the messages to allow the caller to deal with
	/// the error messages how it sees fit.
	/// </summary>
	/// <param name="oid"></param>
	/// <param name="handler"></param>
	public void GetServerDetails(GSFOID oid, PlayerInfoHandler handler, params object[] parameters)
	{
		if (null == oid)
		{
			Debug.LogError("Player OID is null.");
			ReturnCallback(null, null, handler, parameters);
			return;
		}

		// Only the first request for an id calls the server; later ones just queue their handler
		// until the response comes.
		if (mPlayerRequests.ContainsKey(oid) == false)
		{
			mPlayerRequests[oid] = new List<PlayerInfoRequest>();
			//cache mulitimple calls to same oid during loading time
			if (handler != null)
			{
				mPlayerRequests[oid].Add(new PlayerInfoRequest(handler, parameters));
			}
			UserServiceCall(GSFUserMessageTypes.GET_OTHER_PLAYER_DETAILS,
				new GSFGetOtherPlayerDetailsSvc.GSFRequest(oid),
				OtherPlayerDetailsResponse, OtherPlayerDetailErrorHandler
				);
		}
		else if (handler != null)
		{
			//No need to Copy
			mPlayerRequests[oid].Add(new PlayerInfoRequest(handler, parameters));
		}
	}
	private void OtherPlayerDetailErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, response, request);
		GSFOID playerId = ((GSFGetOtherPlayerDetailsSvc.GSFRequest)request.Body).playerID;
		// The pending request list for this id is cleared here and its waiting handlers get null
		// details, so later requests for it make a new call.
		RemoveCachedDetails(playerId);
		List<PlayerInfoRequest> waiting;
		if (mPlayerRequests.TryGetValue(playerId, out waiting))
		{
			mPlayerRequests.Remove(playerId);
			foreach (PlayerInfoRequest info in waiting)
			{
				ReturnCallback(playerId, null, info.handler, info.parameters);
			}
		}
	}
	private void OtherPlayerDetailsResponse(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetOtherPlayerDetailsSvc.GSFResponse realResponse = (response.Body as GSFGetOtherPlayerDetailsSvc.GSFResponse);
		GSFOID playerId = ((GSFGetOtherPlayerDetailsSvc.GSFRequest)request.Body).playerID;

		if (playerId != null)
		{
			PlayerInfo player = null;

			//create a new player
			if (!mPlayerInfo.ContainsKey(playerId) || mPlayerInfo[playerId] == null)
			{
				player = new PlayerInfo();
				player.details = realResponse.otherPlayerDetails;
				mPlayerInfo[playerId] = player;
			}
			//overwrite existing one
			else
			{
				mPlayerInfo[playerId].details = realResponse.otherPlayerDetails;
				player = mPlayerInfo[playerId];
			}

			// Runs before the handlers are called, so with every entry newer than now the answered
			// player itself could be the one evicted.
			if (mPlayerInfo.Count > MaxNumber)
				RemoveOldest();
			//Inform all waiting listeners
			//cleanup if there is nothing in the waiting list
			if (!mPlayerRequests.ContainsKey(playerId))
				return;
			foreach (PlayerInfoRequest info in mPlayerRequests[playerId])
			{
				ReturnCallback(playerId, player, info.handler, info.parameters);
			}

			//our work here is done
			mPlayerRequests.Remove(playerId);
		}
		else
		{
			Debugger.LogError("we have serious problem, request.playerid cannot be null");
		}
	}
	/// <summary>
	/// A null playerInfo gives the handler null details, the same way a failed lookup is reported.
	/// </summary>
	private void ReturnCallback(GSFOID playerID, PlayerInfo playerInfo, PlayerInfoHandler handler, params object[] parameters)
	{
		//Update last Accessed info
		if (playerInfo != null)
			playerInfo.lastAccessed = DateTime.Now;
		//call client handler
		if (handler != null)
			handler(playerID, playerInfo != null ? playerInfo.details : null, parameters);
	}
	private void RemoveOldest()
	{
		GSFOID key = null;
		// Starting from the current time means only entries accessed strictly earlier can be
		// picked.
		System.DateTime time = DateTime.Now;

		foreach (KeyValuePair<GSFOID, PlayerInfo> info in mPlayerInfo)
		{

			if (info.Value.lastAccessed < time)
			{
				key = info.Key;
				time = info.Value.lastAccessed;
			}
		}
		if (key != null)
			RemoveCachedDetails(key);
	}
	#endregion
}
