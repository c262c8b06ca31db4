/*
 * Sends a player's trade offer to the server and keeps local copies of what the server confirms.
 * Each request goes to service 557 with a list of synchronizable objects and an action code. It
 * also carries the player quest id, quest and zone taken from the ClientLFGManager given to
 * Initialize. Reply handlers fill mPlayerItems (own offered items), mPlayerCurrency (own offered
 * coins) or mOtherPlayerItems (items fetched by GetItem). Failures go to the base ErrorHandler and
 * then to the optional error callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradingServicesManager : BaseCommunicationManager
{
	/// <summary>
	/// Receives the fetched object, or null when no request could be made or the reply held no
	/// object, together with the callData given to GetItem.
	/// </summary>
	public delegate void GetItemCallback(GSFSynchronizableObject item, object callData);
	/// <summary>
	/// Receives the first object of the failed request (null if it had none) and that request's
	/// action code.
	/// </summary>
	public delegate void ErrorCallback(GSFSynchronizableObject item, short action);

	private const int cManageSynchronizedObjectsServiceId = 557;

	/// <summary>
	/// Only guards Initialize and CleanUp against repeats; the send methods test IsInitialized,
	/// which reads the LFG manager rather than this flag.
	/// </summary>
	private bool mInitialized;

	/// <summary>
	/// Null until the first currency reply arrives; after that, currency changes are sent as
	/// updates of this object instead of new additions.
	/// </summary>
	private GSFSynchronizableObject mPlayerCurrency;
	/// <summary>
	/// Own offered items keyed by instance id; entries appear only after the server replies to an
	/// add and go once a remove request succeeds.
	/// </summary>
	private Dictionary<GSFOID, GSFSynchronizableObject> mPlayerItems = new Dictionary<GSFOID, GSFSynchronizableObject>();
	private Dictionary<GSFOID, GSFSynchronizableObject> mOtherPlayerItems = new Dictionary<GSFOID, GSFSynchronizableObject>();

	private ClientLFGManager mLfgManager;

	/// <summary>
	/// A single callback and its data are held, so a second GetItem before the first reply makes
	/// both replies go to the newer callback.
	/// </summary>
	private TradingServicesManager.GetItemCallback mGetItemCallback;
	private TradingServicesManager.ErrorCallback mErrorCallback;
	private object mGetItemCallData;

	public void Initialize(ClientLFGManager lfgManager)
	{
		if (!mInitialized)
		{
			mInitialized = true;

			mLfgManager = lfgManager;
		}
	}

	/// <summary>
	/// Dropping the LFG manager makes later sends fail IsInitialized until Initialize runs again.
	/// </summary>
	public void CleanUp()
	{
		if (mInitialized)
		{
			mInitialized = false;

			mLfgManager = null;
			mErrorCallback = null;

			Clear();
		}
	}

	/// <summary>
	/// Forgets local copies only; nothing is sent to the server.
	/// </summary>
	public void Clear()
	{
		mPlayerItems.Clear();
		mOtherPlayerItems.Clear();
		mPlayerCurrency = null;
	}

	public void SetErrorHandler(TradingServicesManager.ErrorCallback callback)
	{
		mErrorCallback = callback;
	}

	public void AddItem(GSFOID playerId, GSFPlayerItem playerItem, int slotNumber)
	{
		if (IsInitialized())
		{
			// Keys are stored only by AddItemHandler when the reply arrives, so this check catches
			// confirmed items, not adds still waiting for a reply.
			if (!mPlayerItems.ContainsKey(playerItem.oid))
			{
				List<GSFSynchronizableObject> synchObjects = new List<GSFSynchronizableObject>();
				GSFSynchronizableObject synchOb = new GSFSynchronizableObject();

				synchOb.instanceID = playerItem.oid;
				synchOb.templateID = playerItem.item.oid;

				// A new object starts at version 0 and carries its data as strings: quantity,
				// receiving player id as a long, icon URL and slot.
				synchOb.version = 0;
				synchOb.state = new Dictionary<string, string>();
				synchOb.state["quantity"] = playerItem.quantity.ToString();
				synchOb.state["toplayerid"] = playerId.ToLong().ToString();
				synchOb.state["path"] = playerItem.icon.fullUrl;
				synchOb.state["slot"] = slotNumber.ToString();

				synchObjects.Add(synchOb);

				UserServiceCall(
					cManageSynchronizedObjectsServiceId,
					new GSFManageSynchronizedObjectsSvc.GSFRequest(
						mLfgManager.playerQuestId, 
						mLfgManager.quest.oid, 
						mLfgManager.zoneId, 
						synchObjects,
						GSFManageSynchronizedObjectsSvc.ACTION_ADD_TRADE_OBJECTS),
					AddItemHandler,
					ItemErrorHandler
				);
			}
			else
				Debugger.LogError("Trading services - item " + playerItem.oid + " already added");
		}
		else
			Debugger.LogError("Trading services - cannot add item - not initialized");
	}

	public void RemoveItem(GSFOID playerItemId)
	{
		if (IsInitialized())
		{
			if (mPlayerItems.ContainsKey(playerItemId))
			{
				List<GSFSynchronizableObject> synchObjects = new List<GSFSynchronizableObject>();
				// Sends the object cached from the add reply, so the request carries the version
				// and id the server returned.
				synchObjects.Add(mPlayerItems[playerItemId]);

				UserServiceCall(
					cManageSynchronizedObjectsServiceId,
					new GSFManageSynchronizedObjectsSvc.GSFRequest(
						mLfgManager.playerQuestId, 
						mLfgManager.quest.oid, 
						mLfgManager.zoneId, 
						synchObjects,
						GSFManageSynchronizedObjectsSvc.ACTION_REMOVE_TRADE_OBJECTS),
					RemoveItemHandler,
					ItemErrorHandler
				);
			}
			else
				Debugger.LogError("Trading services - cannot remove item " + playerItemId + " - not found");
		}
		else
			Debugger.LogError("Trading services - cannot remove item - not initialized");
	}

	public void UpdateCurrencyAmount(GSFOID playerId, int currencyAmount, int slotNumber = 0)
	{
		if (IsInitialized())
		{
			List<GSFSynchronizableObject> synchObjects = new List<GSFSynchronizableObject>();

			if (mPlayerCurrency == null)
			{
				GSFSynchronizableObject synchOb = new GSFSynchronizableObject();

				// No instance id yet: the first currency offer is sent as an add whose template is
				// the stat type OID for MONEY.
				synchOb.instanceID = null;
				synchOb.templateID = PlayerStatsUpdater.Instance.GetStatTypeOIDFromStatType(GSFPlayerStatsType.GSFValue.MONEY);

				synchOb.version = 0;
				synchOb.state = new Dictionary<string, string>();
				synchOb.state["quantity"] = currencyAmount.ToString();
				synchOb.state["toplayerid"] = playerId.ToLong().ToString();
				synchOb.state["slot"] = slotNumber.ToString();

				synchObjects.Add(synchOb);

				UserServiceCall(
					cManageSynchronizedObjectsServiceId,
					new GSFManageSynchronizedObjectsSvc.GSFRequest(
						mLfgManager.playerQuestId, 
						mLfgManager.quest.oid, 
						mLfgManager.zoneId, 
						synchObjects,
						GSFManageSynchronizedObjectsSvc.ACTION_ADD_TRADE_OBJECTS),
					UpdateCurrencyAmountHandler,
					ItemErrorHandler
				);
			}
			else
			{
				// The cached copy's quantity changes before the server answers; its version and
				// instance id stay as last returned.
				mPlayerCurrency.state["quantity"] = currencyAmount.ToString();

				synchObjects.Add(mPlayerCurrency);

				UserServiceCall(
					cManageSynchronizedObjectsServiceId,
					new GSFManageSynchronizedObjectsSvc.GSFRequest(
						mLfgManager.playerQuestId, 
						mLfgManager.quest.oid, 
						mLfgManager.zoneId, 
						synchObjects,
						GSFManageSynchronizedObjectsSvc.ACTION_UPDATE_TRADE_OBJECTS),
					UpdateCurrencyAmountHandler,
					ItemErrorHandler
				);
			}
		}
		else
			Debugger.LogError("Trading services - cannot update currency amount - not initialized");
	}

	/// <summary>
	/// When not initialized, no request is made and the callback, if any, is called at once with a
	/// null item.
	/// </summary>
	public void GetItem(GSFOID playerItemId, TradingServicesManager.GetItemCallback callback, object callData = null)
	{
		if (IsInitialized())
		{
			List<GSFSynchronizableObject> synchObjects = new List<GSFSynchronizableObject>();

			mGetItemCallback = callback;
			mGetItemCallData = callData;

			GSFSynchronizableObject synchOb = new GSFSynchronizableObject();

			synchOb.instanceID = playerItemId;

			synchObjects.Add(synchOb);

			UserServiceCall(
				cManageSynchronizedObjectsServiceId,
				new GSFManageSynchronizedObjectsSvc.GSFRequest(
					mLfgManager.playerQuestId,
					mLfgManager.quest.oid,
					mLfgManager.zoneId,
					synchObjects,
					GSFManageSynchronizedObjectsSvc.ACTION_GET_TRADE_OBJECTS),
				GetItemHandler,
				GetItemErrorHandler
			);
		}
		else if (callback != null)
			callback(null, callData);
	}

	/// <summary>
	/// Returns null for items never fetched by GetItem, or fetched while no callback was set, since
	/// only then does GetItemHandler cache them.
	/// </summary>
	public GSFSynchronizableObject GetCachedItem(GSFOID playerItemId)
	{
		GSFSynchronizableObject item = null;

		mOtherPlayerItems.TryGetValue(playerItemId, out item);

		return item;
	}

	private void AddItemHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFManageSynchronizedObjectsSvc.GSFResponse msgResponse = (GSFManageSynchronizedObjectsSvc.GSFResponse)response.Body;

		if (msgResponse.synchObjects != null && msgResponse.synchObjects.Count > 0)
		{
			foreach (GSFSynchronizableObject so in msgResponse.synchObjects)
			{
				// Entries are keyed by the instance id in the reply; a repeated id is logged and
				// the first entry kept.
				if (!mPlayerItems.ContainsKey(so.instanceID))
				{
					mPlayerItems.Add(so.instanceID, so);
				}
				else
					Debugger.LogError("Trading services - item " + so.instanceID + " already added");
			}
		}
	}

	private void RemoveItemHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		// Reads the request, not the reply, so exactly the objects this call sent are removed
		// locally.
		GSFManageSynchronizedObjectsSvc.GSFRequest msgRequest = (GSFManageSynchronizedObjectsSvc.GSFRequest)request.Body;

		if (msgRequest.synchObjects != null && msgRequest.synchObjects.Count > 0)
		{
			foreach (GSFSynchronizableObject so in msgRequest.synchObjects)
			{
				if (mPlayerItems.ContainsKey(so.instanceID))
				{
					mPlayerItems.Remove(so.instanceID);
				}
				else
					Debugger.LogError("Trading services - item " + so.instanceID + " not found");
			}
		}
	}

	private void UpdateCurrencyAmountHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFManageSynchronizedObjectsSvc.GSFResponse msgResponse = (GSFManageSynchronizedObjectsSvc.GSFResponse)response.Body;

		if (msgResponse.synchObjects != null && msgResponse.synchObjects.Count > 0)
		{
			// The first reply is kept whole; later, only a reply whose object has a quantity and a
			// higher version is merged. Example: cached version 2, reply version 3 with quantity
			// 50: version becomes 3 and every state key is copied; a reply at version 2 is
			// ignored.
			if (mPlayerCurrency == null)
			{
				mPlayerCurrency = msgResponse.synchObjects[0];
			}
			else if (msgResponse.synchObjects[0].state.ContainsKey("quantity") &&
				mPlayerCurrency.version < msgResponse.synchObjects[0].version)
			{
				mPlayerCurrency.version = msgResponse.synchObjects[0].version;

				foreach (string key in msgResponse.synchObjects[0].state.Keys)
				{
					mPlayerCurrency.state[key] = msgResponse.synchObjects[0].state[key];
				}
			}
		}
	}

	/// <summary>
	/// Runs the shared base error handling first, then reports which object and action failed, read
	/// from the original request.
	/// </summary>
	private void ItemErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);

		if (mErrorCallback != null)
		{
			GSFManageSynchronizedObjectsSvc.GSFRequest msgRequest = (GSFManageSynchronizedObjectsSvc.GSFRequest)request.Body;

			if (msgRequest.synchObjects != null && msgRequest.synchObjects.Count > 0)
				mErrorCallback(msgRequest.synchObjects[0], msgRequest.action);
			else
				mErrorCallback(null, msgRequest.action);
		}
	}

	private void GetItemHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFManageSynchronizedObjectsSvc.GSFResponse msgResponse = (GSFManageSynchronizedObjectsSvc.GSFResponse)response.Body;

		if (mGetItemCallback != null)
		{
			if (msgResponse.synchObjects != null && msgResponse.synchObjects.Count > 0)
			{
				// Remove before Add replaces an earlier copy of the same item, since
				// Dictionary.Add throws on an existing key; only the first reply object is used.
				mOtherPlayerItems.Remove(msgResponse.synchObjects[0].instanceID);
				mOtherPlayerItems.Add(msgResponse.synchObjects[0].instanceID, msgResponse.synchObjects[0]);
				mGetItemCallback(msgResponse.synchObjects[0], mGetItemCallData);
			}
			else
				mGetItemCallback(null, mGetItemCallData);
		}
	}

	/// <summary>
	/// Failure is reported through the same callback as success, with a null item.
	/// </summary>
	private void GetItemErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);

		if (mGetItemCallback != null)
			mGetItemCallback(null, mGetItemCallData);
	}

	/// <summary>
	/// Requests read the quest, player quest id and zone from the LFG manager, so sending needs it
	/// set with a quest and player quest id.
	/// </summary>
	private bool IsInitialized()
	{
		return mLfgManager != null && mLfgManager.quest != null && mLfgManager.playerQuestId != null;
	}
}
