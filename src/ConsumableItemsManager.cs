/*
 * Attaches consumable item effects to player objects and tracks the timed "transferable" items
 * that come out of them. Attached inventory items arrive in AttachedConsumablesHandler, which
 * calls the item-based AttachToPlayer. When the effect prefab is not yet cached, that call loads
 * it and ParticleEffectsHandler re-enters AttachToPlayer once it is stored in mParticlesDict. A
 * successful attach moves the item from mConsumableItems to mTransferableItems with an expiry in
 * server-adjusted time, and such items expire only when UpdateTransferaleItems runs.
 * RemoveConsumables and RestoreConsumables detach and reattach items one at a time, each step
 * waiting for the inventory callback before the next begins.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConsumableItemsManager
{
	/// <summary>
	/// Shared instance through which other code reaches this manager; all state below belongs to
	/// it.
	/// </summary>
	public static readonly ConsumableItemsManager Instance = new ConsumableItemsManager();
	
	public delegate void ConsumableItemsCallback(object callData);
	
	/// <summary>
	/// Carried as the opaque callData or param through inventory queries and asset loads, then cast
	/// back in the handlers; being a struct, it is boxed, so each handler works on its own copy.
	/// </summary>
	private struct PlayerData
	{
		public GSFPlayerItem playerItem;
		public GSFOID playerId;
		public bool updateUI;
		public bool updatePlayerState;
		public bool removePrevious;
		public bool synchronize;
	}
	
	/// <summary>
	/// Pending entry for an item queued to attach but not yet attached; path is the raw path as
	/// passed in, not the game path, and category comes from GetItemCategory.
	/// </summary>
	private struct ConsumableData
	{
		public GSFPlayerItem playerItem;
		public GSFOID playerId;
		public string path;
		public ItemCategory category;
	}
	
	/// <summary>
	/// expiryTime is in server-adjusted UTC, that is DateTime.UtcNow plus mTimeAdjustment at the
	/// moment it was set.
	/// </summary>
	private struct TransferableData
	{
		public GSFOID playerId;
		public string path;
		public DateTime expiryTime;
	}
	
	/// <summary>
	/// Holds the arguments of AttachTransferableToPlayer across the asset load so that
	/// TransferableParticleEffectsHandler can repeat the call.
	/// </summary>
	private struct TransferablePlayerData
	{
		public GSFOID playerItemId;
		public GSFOID playerId;
		public int timeLeft;
	}
	
	/// <summary>
	/// Set only when OnKey was registered, so CleanUp unregisters it only in that case.
	/// </summary>
	private bool mKeyAdded = false;
	/// <summary>
	/// Controller state built by ApplyAbilitySettings; it is removed from PlayerController when an
	/// ability consumable is detached with updatePlayerState, or in CleanUp.
	/// </summary>
	private PlayerControllerState mActivePlayerState = null;
	/// <summary>
	/// Last bobber position from the TriggerFishingGame notification, re-sent with an empty bait
	/// when a consumable is removed during fishing.
	/// </summary>
	private Vector3 mBobberPosition = Vector3.zero;
	
	/// <summary>
	/// Keyed by player item oid; an entry is added in the cached branch of AttachToPlayer and
	/// dropped once the attach succeeds or the item is removed.
	/// </summary>
	private Dictionary<GSFOID, ConsumableData> mConsumableItems = new Dictionary<GSFOID, ConsumableData>();
	private Dictionary<GSFOID, TransferableData> mTransferableItems = new Dictionary<GSFOID, TransferableData>();
	
	/// <summary>
	/// Only one remove chain and one restore chain can be pending; a new call overwrites the stored
	/// callback and data.
	/// </summary>
	private ConsumableItemsCallback mRemoveConsumableItemsCallback = null;
	private ConsumableItemsCallback mRestoreConsumableItemsCallback = null;
	private object mRemoveConsumableItemsCallData = null;
	private object mRestoreConsumableItemsCallData = null;
	
	/// <summary>
	/// Queue read from index 0 by RemoveConsumableItem; items that detach successfully go to
	/// mRemovedConsumableItems, which RestoreConsumableItem later drains the same way.
	/// </summary>
	private List<GSFPlayerItem> mAttachedConsumableItems = new List<GSFPlayerItem>();
	private List<GSFPlayerItem> mRemovedConsumableItems = new List<GSFPlayerItem>();
	
	/// <summary>
	/// Loaded effect prefabs keyed by the path given to the load callbacks; the AttachToPlayer
	/// overloads check it before loading.
	/// </summary>
	private Dictionary<string, GameObject> mParticlesDict = new Dictionary<string, GameObject>();
	
	private ConsumableItemsUIManager mUIManager = new ConsumableItemsUIManager();
	
	/// <summary>
	/// Server time minus local UTC. For example, server 12:00:10 against local 12:00:00 gives +10
	/// s, so UtcNow plus this value estimates server time.
	/// </summary>
	private TimeSpan mTimeAdjustment = TimeSpan.Zero;
	
	// -------------------------------------------
	
	public PlayerControllerState activePlayerState
	{
		get { return mActivePlayerState; }
	}
	
	public TimeSpan timeAdjustment
	{
		get { return mTimeAdjustment; }
	}
	
	// -------------------------------------------
	
	public void Start()
	{
		// Must run before use; CleanUp undoes the listener and key registration made here.
		mUIManager.Initialize();
		
		NotificationService<FishingWaterSetup.Params>.AddListener("TriggerFishingGame", FishingGameHandler);
		
		// The key handler is registered only for QA players.
		if(ClientManager.Instance.player.isQA)
		{
			Keyboard.Instance.AddOnKey(20, OnKey);
			mKeyAdded = true;
		}
	}

	/// <summary>
	/// Clears every cache and the transferable records; the active controller state is removed from
	/// PlayerController only when that exists, but the field is reset either way.
	/// </summary>
	public void CleanUp()
	{
		mConsumableItems.Clear();
		
		mTransferableItems.Clear();
		
		mParticlesDict.Clear();
		
		mUIManager.CleanUp();
        
		NotificationService<FishingWaterSetup.Params>.RemoveListener("TriggerFishingGame", FishingGameHandler);
		
		if(mKeyAdded)
		{
			Keyboard.Instance.RemoveOnKey(OnKey);
			mKeyAdded = false;
		}
		
		if(PlayerController.Instance != null && mActivePlayerState != null)
		{
			PlayerController.Instance.RemoveControllerState(mActivePlayerState);
		}
		mActivePlayerState = null;
	}
	
	public void UpdateTime(DateTime serverTime)
	{
		// Called with each new server time; all later expiry and remaining-time calculations use
		// the difference stored here.
		mTimeAdjustment = serverTime - DateTime.UtcNow;
	}
	
	/// <summary>
	/// On release of M, loads a fixed bundle and attaches it to the local player through
	/// AttachItem. It always returns false.
	/// </summary>
	private bool OnKey(KeyCode key, bool isDown)
	{
		if(key == KeyCode.M && isDown == false)
		{
			DownloadManager.LoadAsset("snak000.unity3d", AttachItem, typeof(GameObject));
		}
		return false;
	}

	/// <summary>
	/// Passes a null player item, so AttachToPlayer uses timeLeft -1 and creates no transferable
	/// record; the placement is then sent through SyncManager.
	/// </summary>
	private void AttachItem(string path, object obj, object param)
	{
		if(obj != null && obj is GameObject)
		{
			AttachToPlayer(PlayerController.Instance.gameObject, path, (GameObject)obj, null);
			
			SyncManager.Instance.SyncActionNotify(null, null, null,
							      "AlternativeItemPlace", path, null, null, false, false);
		}
	}

	// -------------------------------------------
	
	public void UpdatePlayer(GSFOID playerId, bool updateUI, bool synchronize)
	{
		// Asks the inventory for attached items; the handler reattaches them with previous effects
		// removed and abilities applied, and resends transferables when synchronize is set.
		PlayerData userData = new PlayerData();
		userData.playerItem = null;
		userData.playerId = playerId;
		userData.updateUI = updateUI;
		userData.updatePlayerState = true;
		userData.removePrevious = true;
		userData.synchronize = synchronize;
		
		InventoryManager.Instance.GetAttachedInventoryItems(AttachedConsumablesHandler, userData);
	}
	
	/// <summary>
	/// Processes the given items at once, without applying abilities to the controller and without
	/// syncing transferables.
	/// </summary>
	public void UpdatePlayer(GSFOID playerId, List<GSFPlayerItem> items, bool updateUI)
	{
		PlayerData userData = new PlayerData();
		userData.playerItem = null;
		userData.playerId = playerId;
		userData.updateUI = updateUI;
		userData.updatePlayerState = false;
		userData.removePrevious = true;
		userData.synchronize = false;
        
        AttachedConsumablesHandler(items, userData);
	}
	
	/// <summary>
	/// Starts the remove chain: fetch attached items, detach them one by one, then invoke the
	/// callback.
	/// </summary>
	public void RemoveConsumables(ConsumableItemsCallback callback, object callData)
	{
		mRemoveConsumableItemsCallback = callback;
		mRemoveConsumableItemsCallData = callData;
	
		InventoryManager.Instance.GetAttachedInventoryItems(RetrievedConsumablesHandler, null);
	}
	
	/// <summary>
	/// Reattaches the items detached by the last remove chain; if there are none, the callback runs
	/// immediately.
	/// </summary>
	public void RestoreConsumables(ConsumableItemsCallback callback, object callData)
	{
		mRestoreConsumableItemsCallback = callback;
		mRestoreConsumableItemsCallData = callData;
		
		RestoreConsumableItem();
	}
	
	// --
	
	public void UpdateTransferaleItems()
	{
		// Expiry times were stored in server-adjusted time, so "now" must be adjusted the same way
		// for the comparison.
		DateTime nowTime = DateTime.UtcNow + mTimeAdjustment;
        
		// Expired ids are collected and removed after the loop, because removing from a Dictionary
		// while enumerating it throws.
		List<GSFOID> playerItemIds = new List<GSFOID>();
		
		foreach(KeyValuePair<GSFOID, TransferableData> item in mTransferableItems)
		{
			if(item.Value.expiryTime <= nowTime)
			{
				// Detaches the effect and shows the leader crown again; neither call changes
				// mTransferableItems, so the enumeration stays valid.
				RemoveFromPlayer(item.Value.playerId, ItemCategory.ConsumableVanity, item.Key, false);
				QuestManager.Instance.ShowLeaderCrown(item.Value.playerId, true);
				playerItemIds.Add(item.Key);
				
				// Expire transferable item
				if(item.Value.playerId == ClientManager.Instance.player.oid)
				{
					// Only the local player's own expiry is sent, with no item data.
					SyncManager.Instance.SyncActionNotify(null, null, null, 
							      "TransferableItemCreation", null, null, null, 
							      false, true, 1);
				}
			}
		}
		
		foreach(GSFOID playerItemId in playerItemIds)
		{
			mTransferableItems.Remove(playerItemId);
		}
	}
	
	// -------------------------------------------

	public void AttachToPlayer(GSFPlayerItem playerItem, string path, GSFOID playerId, bool updatePlayerState, bool removePrevious)
	{
		// Null player id or path does nothing. Without a cached prefab, the first pass removes the
		// previous effect if asked and starts the load; the callback re-enters with removePrevious
		// false, so the removal does not happen twice.
		if(playerId != null && path != null)
		{
			string gamePath = GameSettings.GetGamePath(path);
		
			if(!mParticlesDict.ContainsKey(gamePath))
			{
				if(removePrevious)
				{
					ItemCategory category = GetItemCategory(playerItem);
				
					RemoveFromPlayer(playerId, category, playerItem.oid, updatePlayerState);
				}
				
				PlayerData userData = new PlayerData();
				userData.playerItem = playerItem;
				userData.playerId = playerId;
				userData.updateUI = false;
				userData.updatePlayerState = updatePlayerState;
				userData.removePrevious = false;
				userData.synchronize = false;
				DownloadManager.LoadAsset(gamePath, ParticleEffectsHandler, 
				  typeof(GameObject), userData);
			}
			else
			{
				if(playerItem != null)
				{
					ItemCategory category = GetItemCategory(playerItem);
					
					if(removePrevious)
					{
						RemoveFromPlayer(playerId, category, playerItem.oid, updatePlayerState);
					}
					
					ConsumableData data = new ConsumableData();
					data.playerItem = playerItem;
					data.playerId = playerId;
					data.path = path;
					data.category = category;
					// Remove before Add replaces an existing entry for the same item, since Add
					// alone throws on a duplicate key.
					mConsumableItems.Remove(playerItem.oid);
					mConsumableItems.Add(playerItem.oid, data);
				}
				
				GameObject particlesFound = null;
				if(mParticlesDict.TryGetValue(gamePath, out particlesFound))
				{
					// A player who has not spawned yet is skipped; the ConsumableData entry stays
					// recorded.
					GameObject player = PlayerInstancesManager.Instance.GetSyncPlayer(playerId.ToLong());
					
					// If player is not null, attach the particle effect to the player
					if(player != null)
					{
						AttachToPlayer(player, path, particlesFound, playerItem);
					}
					/* If player is null then it will be possible to attach the particle effect to the
					 * player when the player is spawned
					 */
				}
			}
		}
	}
	
	public void AttachToPlayer(GameObject player, string path, GameObject particleEffects, GSFPlayerItem playerItem)
	{
		// Inactive children are included. Every script's Attach is called, and one success is
		// enough to mark the item attached.
		AttachToPlayer[] attachScripts = particleEffects.GetComponentsInChildren<AttachToPlayer>(true);
		
		if(attachScripts != null && attachScripts.Length > 0)
		{
			bool attached = false;
			// -1 marks an attach with no player item, such as the QA key path.
			int timeLeft = (playerItem != null) ? playerItem.item.decayDuration : -1;
			
			for(int i = 0; i < attachScripts.Length; i++)
			{
				if(attachScripts[i].Attach(player, path, playerItem, timeLeft))
				{
					attached = true;
				}
			}
			
			ConsumableData data;
			// Only items with a pending ConsumableData entry become transferable; afterwards they
			// live only in mTransferableItems.
			if(attached && playerItem != null && mConsumableItems.TryGetValue(playerItem.oid, out data))
			{
				mConsumableItems.Remove(playerItem.oid);
				
				// For example, a decayDuration of 300 gives an expiry 5 minutes after the
				// server-adjusted now.
				DateTime expiryTime = DateTime.UtcNow + mTimeAdjustment + new TimeSpan(0, 0, timeLeft);
				
				TransferableData transData = new TransferableData();
				transData.playerId = data.playerId;
				transData.path = data.path;
				transData.expiryTime = expiryTime;
				
				mTransferableItems.Remove(data.playerItem.oid);
				mTransferableItems.Add(data.playerItem.oid, transData);
				
				QuestManager.Instance.ShowLeaderCrown(data.playerId, false);

				// Only the local player announces the new transferable and gives up the inventory
				// item.
				if(player == PlayerController.Instance.gameObject)
				{
					// The payload is the path with the delivery URL stripped, then "|", then the
					// expiry as DateTime.ToBinary.
					SyncManager.Instance.SyncActionNotify(null, data.playerItem.oid, data.playerId,
							      "TransferableItemCreation", StripUrl(data.path) + "|" + expiryTime.ToBinary().ToString(),
							      null, null, true, false, 1);
				
					// Remove inventory item from player's inventory since its now transferable
					InventoryManager.Instance.CancelConsumableItem(playerItem.oid, playerItem.item.oid);
				}
			}
		}
		else
		{
			Debugger.LogError("AttachToPlayer script not found for " + particleEffects.name);
		}
	}
	
	public void AttachTransferableToPlayer(string path, GSFOID playerItemId, GSFOID playerId, int timeLeft)
	{
		// Same two-pass pattern as the item-based AttachToPlayer: load and re-enter through
		// TransferableParticleEffectsHandler when the prefab is not cached.
		if(playerId != null && path != null)
		{
			string gamePath = GameSettings.GetGamePath(path);
			
			if(!mParticlesDict.ContainsKey(gamePath))
			{
				TransferablePlayerData userData = new TransferablePlayerData();
				userData.playerItemId = playerItemId;
				userData.playerId = playerId;
				userData.timeLeft = timeLeft;
				DownloadManager.LoadAsset(gamePath, TransferableParticleEffectsHandler, 
				  typeof(GameObject), userData);
			}
			else
			{
				// Remove existing consumable 
				TransferableData data;
				// An existing record for this item is detached from its previous owner first.
				if(mTransferableItems.TryGetValue(playerItemId, out data))
				{
					RemoveFromPlayer(data.playerId, ItemCategory.ConsumableVanity, playerItemId, false);
					QuestManager.Instance.ShowLeaderCrown(data.playerId, true);
					mTransferableItems.Remove(playerItemId);
				}
				
				DateTime expiryTime = DateTime.UtcNow + mTimeAdjustment + new TimeSpan(0, 0, timeLeft);
				
				data = new TransferableData();
				data.playerId = playerId;
				data.path = path;
				data.expiryTime = expiryTime;
				
				// Add cannot hit a duplicate here, because any previous entry was removed just
				// above.
				mTransferableItems.Add(playerItemId, data);
				
				RestoreTransferableItem(playerItemId, playerId, path, timeLeft);
			}
		}
	}
	
	public void TransferToPlayer(GSFOID playerItemId, GSFOID playerId)
	{
		TransferableData data;
		// Acts only when the receiver is the local player, who holds no transferable yet, and the
		// item is known here.
		if(playerId == ClientManager.Instance.player.oid && HasTransferableItem(playerId) == false && mTransferableItems.TryGetValue(playerItemId, out data))
		{
			RemoveFromPlayer(data.playerId, ItemCategory.ConsumableVanity, playerItemId, false);
			QuestManager.Instance.ShowLeaderCrown(data.playerId, true);
			mTransferableItems.Remove(playerItemId);
			
			// Remove transferable from traded player
			SyncManager.Instance.SyncActionNotify(null, playerItemId, null, 
					      "TransferableItemRemoval", null, null, null, 
					      false, false, 1);

			// data is a struct copy, so the new owner only takes effect through the re-Add below;
			// the expiry carries over unchanged.
			data.playerId = playerId;
			
			mTransferableItems.Add(playerItemId, data);
			
			TimeSpan timeSpan = data.expiryTime - mTimeAdjustment - DateTime.UtcNow;
			
			// Remaining seconds are rounded and clamped at zero: 12.6 s left gives 13, and an
			// expiry already past gives 0.
			int timeLeft = (int)Math.Max(Math.Round(timeSpan.TotalSeconds),0f);
			
			RestoreTransferableItem(playerItemId, playerId, data.path, timeLeft);
			
			// Transfer transferable to player
			SyncManager.Instance.SyncActionNotify(null, playerItemId, playerId, 
					      "TransferableItemCreation", StripUrl(data.path) + "|" + data.expiryTime.ToBinary().ToString(),
					      null, null, true, false, 1);
		}
	}

	public void RemoveFromPlayer(GSFOID playerItemId)
	{
		TransferableData data;
		// Only sends the expiry notification for the local player's item; the local record and the
		// attached effect stay as they are.
		if(mTransferableItems.TryGetValue(playerItemId, out data) && data.playerId == ClientManager.Instance.player.oid)
		{
			SyncManager.Instance.SyncActionNotify(null, null, null, 
					      "TransferableItemCreation", null, null, null, 
					      false, true, 1);
		}
	}
	
	/// <summary>
	/// Forgets every transferable record of the player without detaching effects or syncing; ids
	/// are collected first so the dictionary is not changed while it is enumerated.
	/// </summary>
	public void RemoveAllFromPlayer(GSFOID playerId)
	{
		List<GSFOID> removeItemIds = new List<GSFOID>();
		foreach(KeyValuePair<GSFOID, TransferableData> item in mTransferableItems)
		{
			if(item.Value.playerId == playerId)
			{
				removeItemIds.Add(item.Key);
			}
		}
		
		foreach(GSFOID removeItemId in removeItemIds)
		{
			mTransferableItems.Remove(removeItemId);
		}
	}
    
	public void StripPlayer(GameObject player)
	{
		// Destroys every object under the player that carries an AttachToPlayer script, inactive
		// ones included.
		AttachToPlayer[] attachScripts = player.GetComponentsInChildren<AttachToPlayer>(true);
		
		if(attachScripts != null && attachScripts.Length > 0)
		{
			for(int i = attachScripts.Length - 1; i >= 0; i--)
			{
				GameObject.Destroy(attachScripts[i].gameObject);
			}
		}
	}	

	public void ApplyAbilityToPlayer(GSFPlayerItem playerItem)
	{
		List<GSFAsset> assets = null;
		// Only the first "Text" asset is used; it is loaded as a TreeNode and parsed in
		// AbilityDataHandler.
		if(playerItem.item.assetMap.TryGetValue("Text", out assets) && assets.Count > 0)
		{
			GSFAsset asset = assets[0];
			
			DownloadManager.LoadAsset(asset.fullUrl, AbilityDataHandler, 
				  typeof(TreeNode), null, false);
		}
		else
		{
			Debugger.LogError("Missing JSON data for consumable");
		}
	}
	
	public void RemoveFromPlayer(GSFOID playerItemId, bool updateUI, bool updatePlayerState)
	{
		// UpdateUI only starts an inventory query, so the UI refreshes later, through
		// UpdateUIHandler.
		if(updateUI)
		{
			UpdateUI();
		}
		
		// If user is currently playing fishing game then sync fishing game with no bait
		if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Fishing)) 
		{
			// An empty bait string with the last bobber position re-sends the fishing cast without
			// bait.
			SyncManager.Instance.SyncActionNotify(null, null, null, 
			                                      "FishingCastAction", string.Empty, AffinityConversion.ToAffinityPosition(mBobberPosition),  null,
			                                      true, false);
		}
		
		ConsumableData data;
		// Only items still pending in mConsumableItems are detached here; items already moved to
		// mTransferableItems are not affected.
		if(mConsumableItems.ContainsKey(playerItemId) && mConsumableItems.TryGetValue(playerItemId, out data))
		{
			mConsumableItems.Remove(playerItemId);
			
			if(data.playerId != null)
			{
				RemoveFromPlayer(data.playerId, data.category, playerItemId, updatePlayerState);
			}
		}
	}
	
	private void RemoveFromPlayer(GSFOID playerId, ItemCategory itemCategory, GSFOID playerItemId, bool updatePlayerState)
	{
		// If the player object carries no AttachToPlayer scripts and is a remote player, its
		// SyncMoveController animation object is searched instead.
		GameObject player = PlayerInstancesManager.Instance.GetSyncPlayer(playerId.ToLong());
		
		if(player != null)
		{
			AttachToPlayer[] attachScripts = player.GetComponentsInChildren<AttachToPlayer>(true);
			if(attachScripts == null || attachScripts.Length == 0)
			{
				// Check synced player first before checking the first person character
				if(player != PlayerController.Instance.gameObject)
				{
					SyncMoveController syncMove = player.GetComponent<SyncMoveController>();
					if(syncMove != null && syncMove.animationObject != null)
					{
						GameObject playerObject = syncMove.animationObject.gameObject;
						if(playerObject != null)
						{
							attachScripts = playerObject.GetComponentsInChildren<AttachToPlayer>(true);
						}
					}
				}
			}
			
			DetachItem(attachScripts, playerItemId);
			
			// Only ability items drop the custom controller state, and only when updatePlayerState
			// is set.
			if(itemCategory == ItemCategory.ConsumableAbility && updatePlayerState && mActivePlayerState != null)
			{
				PlayerController.Instance.RemoveControllerState(mActivePlayerState);
				mActivePlayerState = null;
			}
			
			// Detach to mini game object
			if(MiniGameManager.Instance.isInMinigame)
			{
				GameObject minigameObject = MiniGameManager.Instance.FindMiniGameObject();
				if(minigameObject != null)
				{
					attachScripts = minigameObject.GetComponentsInChildren<AttachToPlayer>(true);
					DetachItem(attachScripts, playerItemId);
				}
			}
		}
		else
		{
			// With no player object, the ability state is still cleared so it does not outlive the
			// item.
			if(itemCategory == ItemCategory.ConsumableAbility && updatePlayerState && mActivePlayerState != null)
			{
				// Only reset player controller's state if player is using PlayerController, if using SyncPlayer then leave it
				if(PlayerController.Instance != null)
				{
					PlayerController.Instance.RemoveControllerState(mActivePlayerState);
				}
				mActivePlayerState = null;
			}
		}
	}
	
	private void DetachItem(AttachToPlayer[] attachScripts, GSFOID playerItemId)
	{
		// Null or empty arrays do nothing; each script's Detach receives the item id.
		if(attachScripts != null && attachScripts.Length > 0)
		{
			for(int i = attachScripts.Length - 1; i >= 0; i--)
			{
				attachScripts[i].Detach(playerItemId);
			}
		}
	}
	
	private void AbilityDataHandler(string path, object node, object param)
	{
		Hashtable consumableProperties = new Hashtable();
		
		// Each "Property" child is expected to read "Key:Value"; only the first two parts are
		// used, so "RunSpeed:7.5:x" stores RunSpeed as "7.5".
		if(node != null && node is TreeNode && ((TreeNode)node).children != null)
		{
			foreach(TreeNode child in ((TreeNode)node).children)
			{
				if(child.TagIs("Property"))
				{
					string[] parts = child.AsString().Split(new char[] { ':' });
					if(parts.Length >= 2)
					{
						// Hashtable.Add throws if two properties share a key.
						consumableProperties.Add(parts[0], parts[1]);
					}
				}
			}
			
			// With no properties, no controller state is created or applied.
			if(consumableProperties.Count > 0)
			{
				ApplyAbilitySettings(consumableProperties);
			}
		}
		else
		{
			Debugger.LogError("Invalid JSON data for consumable");
		}
	}
	
	private void ApplyAbilitySettings(Hashtable consumableProperties)
	{
		// Activate custom player controller
		mActivePlayerState = new PlayerControllerState();
		
		if(consumableProperties.ContainsKey("JumpConstant"))
		{
			// float.Parse uses the invariant culture and throws FormatException on a value that is
			// not a number.
			mActivePlayerState.jumpConstant = float.Parse(consumableProperties["JumpConstant"].ToString(), CultureInfo.InvariantCulture);
		}
		
		if(consumableProperties.ContainsKey("JumpForwardSpeed"))
		{
			mActivePlayerState.jumpForwardSpeed = float.Parse(consumableProperties["JumpForwardSpeed"].ToString(), CultureInfo.InvariantCulture);
		}
		
		if(consumableProperties.ContainsKey("PlayerMass"))
		{
			mActivePlayerState.playerMass= float.Parse(consumableProperties["PlayerMass"].ToString(), CultureInfo.InvariantCulture);
		}
		
		if(consumableProperties.ContainsKey("RunSpeed"))
		{
			mActivePlayerState.runSpeed = float.Parse(consumableProperties["RunSpeed"].ToString(), CultureInfo.InvariantCulture);
		}
		
		// The state is applied right after it is filled, so only the keys that are present change
		// the controller.
		PlayerController.Instance.ApplyControllerState(mActivePlayerState);
	}
	
	private ItemCategory GetItemCategory(GSFPlayerItem playerItem)
	{
		// Returns the first category whose name equals the enum name of vanity or ability, or
		// Invalid when the item or its categories are null or none match.
		ItemCategory category = ItemCategory.Invalid;
		if(playerItem.item != null && playerItem.item.itemCategories != null)
		{
			foreach(GSFItemCategory consumableCategory in playerItem.item.itemCategories)
			{
				if(consumableCategory.name == ItemCategory.ConsumableVanity.ToString())
				{
					category = ItemCategory.ConsumableVanity;
					break;
				}
				else if(consumableCategory.name == ItemCategory.ConsumableAbility.ToString())
				{
					category = ItemCategory.ConsumableAbility;
					break;
				}
			}
		}
		return category;
	}
	
	private void OnInventoryLoaded(List< List < ItemBase > > items)
	{
		// Rebuilds the inventory grid when an inventory load reports back.
		USPopulateInventoryGrid.Instance.RepopulateGrid();
	}
	
	public void UpdateUI()
	{
		InventoryManager.Instance.GetAttachedInventoryItems(UpdateUIHandler, null);
	}
	
	public void RemoveItem(GSFOID playerItemId)
	{
		mUIManager.RemoveItem(playerItemId);
	}
	
	public void ShowUI(bool show)
	{
		mUIManager.Show(show);
	}

	/// <summary>
	/// Linear scan over the transferables for any record owned by the player.
	/// </summary>
	public bool HasTransferableItem(GSFOID playerId)
	{
		bool hasTransferable = false;
		
		foreach(KeyValuePair<GSFOID, TransferableData> transItem in mTransferableItems)
		{
			if(transItem.Value.playerId == playerId)
			{
				hasTransferable = true;
				break;
			}
		}
		
		return hasTransferable;
	}
	
	private void AttachedConsumablesHandler(List<GSFPlayerItem> items, object callData)
	{
		// callData must be a boxed PlayerData; any other value throws InvalidCastException.
		PlayerData userData = (PlayerData)callData;
		
		if(items != null)
		{
			foreach(GSFPlayerItem playerItem in items)
			{
				if(playerItem.item.itemCategories != null)
				{
					// AttachToPlayer runs once per matching category entry, so an item listing
					// both vanity and ability is attached twice; items without a prefab are not
					// attached at all.
					foreach(GSFItemCategory consumableCategory in playerItem.item.itemCategories)
					{
						if(playerItem.prefab != null)
						{
							if(consumableCategory.name == ItemCategory.ConsumableVanity.ToString() || consumableCategory.name == ItemCategory.ConsumableAbility.ToString())
							{
								AttachToPlayer(playerItem, playerItem.prefab.fullUrl, userData.playerId, userData.updatePlayerState, userData.removePrevious);
							}
						}
					}
					
					// Ability settings are loaded separately and need no prefab, only
					// updatePlayerState.
					foreach(GSFItemCategory consumableCategory in playerItem.item.itemCategories)
					{
						if(userData.updatePlayerState && consumableCategory.name == ItemCategory.ConsumableAbility.ToString())
                        {
                            ApplyAbilityToPlayer(playerItem);
                        }
					}
				}
			}
		}
		
		// Remove and restore any transferables
		foreach(KeyValuePair<GSFOID, TransferableData> transItem in mTransferableItems)
		{
			if(transItem.Value.playerId == userData.playerId)
			{
				// Remaining time in server terms: expiry minus adjustment minus local now, rounded
				// and clamped as in TransferToPlayer.
				TimeSpan timeSpan = transItem.Value.expiryTime - mTimeAdjustment - DateTime.UtcNow;
				
				int timeLeft = (int)Math.Max(Math.Round(timeSpan.TotalSeconds),0f);
				
				// The effect is detached from the player, then reattached from the cached prefab
				// with the recomputed time; neither call changes mTransferableItems during the
				// loop.
				RemoveFromPlayer(transItem.Value.playerId, ItemCategory.ConsumableVanity, transItem.Key, false);
				
				RestoreTransferableItem(transItem.Key, transItem.Value.playerId, transItem.Value.path, timeLeft);

				if(userData.synchronize)
				{
					SyncManager.Instance.SyncActionNotify(null, transItem.Key, transItem.Value.playerId, 
							      "TransferableItemCreation", StripUrl(transItem.Value.path) + "|" + transItem.Value.expiryTime.ToBinary().ToString(),
							      null, null, true, false, 1);
				}
			}
		}
		
		// The UI is updated last, with the same item list.
		if(userData.updateUI)
		{
			mUIManager.Update(items);
		}
	}
	
	private void RestoreTransferableItem(GSFOID playerItemId, GSFOID playerId, string path, int timeLeft)
	{
		GameObject particlesFound = null;
		string gamePath = GameSettings.GetGamePath(path);
		// Does nothing unless the prefab is cached and the player object exists.
		if(mParticlesDict.TryGetValue(gamePath, out particlesFound))
		{
			GameObject player = PlayerInstancesManager.Instance.GetSyncPlayer(playerId.ToLong());
				
			if(player != null)
			{
				AttachToPlayer[] attachScripts = particlesFound.GetComponentsInChildren<AttachToPlayer>(true);
				
				// Detach previous just in case
				DetachItem(attachScripts, playerItemId);
				
				for(int i = 0; i < attachScripts.Length; i++)
				{
					// Each script gets a minimal player item holding only the oid and the owner,
					// which is enough to identify the transferable.
					GSFPlayerItem playerItem = new GSFPlayerItem();
					playerItem.oid = playerItemId;
					playerItem.playerId = playerId;
					attachScripts[i].Attach(player, path, playerItem, timeLeft);
				}

				QuestManager.Instance.ShowLeaderCrown(playerId, false);
			}
		}
	}

	private string StripUrl(string path)
	{
		// For example, the delivery URL followed by "fx/a.unity3d" becomes "fx/a.unity3d"; any
		// other path is returned unchanged.
		if (path.StartsWith(GameSettings.assetDeliveryURL))
		{
			path = path.Substring(GameSettings.assetDeliveryURL.Length);
		}
		return path;
	}

	private void RetrievedConsumablesHandler(List<GSFPlayerItem> items, object callData)
	{
		// Both lists are reset, so a later restore covers only the items detached in this run.
		mAttachedConsumableItems.Clear();
		mRemovedConsumableItems.Clear();
        
		if(items != null)
		{
			foreach(GSFPlayerItem playerItem in items)
			{
				if(playerItem.item.itemCategories != null)
				{
					foreach(GSFItemCategory consumableCategory in playerItem.item.itemCategories)
					{
						if(playerItem.prefab != null)
						{
							// An item is queued once per matching category entry.
							if(consumableCategory.name == ItemCategory.ConsumableVanity.ToString() || consumableCategory.name == ItemCategory.ConsumableAbility.ToString())
							{
								mAttachedConsumableItems.Add(playerItem);
							}
						}
					}
				}
			}
		}
		RemoveConsumableItem();
	}

	private void RemoveConsumableItem()
	{
		// Detaches the head of the queue, and the handler advances it; once the queue is empty,
		// the stored remove callback fires.
		if(mAttachedConsumableItems.Count > 0)
		{
			GSFOID playerItemId = mAttachedConsumableItems[0].oid;
			
			InventoryManager.Instance.DetachInventoryItem(playerItemId, RemovedConsumableHandler);
		}
		else if(mRemoveConsumableItemsCallback != null)
		{
			mRemoveConsumableItemsCallback(mRemoveConsumableItemsCallData);
		}
	}
	
	private void RemovedConsumableHandler(bool success)
	{
		if(success)
		{
			// Only successful detaches are remembered for restoring, while failed ones are dropped
			// from the queue as well.
			mRemovedConsumableItems.Add(mAttachedConsumableItems[0]);
		}
		
		mAttachedConsumableItems.RemoveAt(0);
		RemoveConsumableItem();
	}
	
	private void RestoreConsumableItem()
	{
		if(mRemovedConsumableItems.Count > 0)
		{
			// Reattaches to the first acceptable slot; an item with no slots is treated as a
			// failure and skipped.
			if(mRemovedConsumableItems[0].item.acceptableSlotIds.Count > 0)
			{
				GSFOID acceptableSloId = mRemovedConsumableItems[0].item.acceptableSlotIds[0];
				InventoryManager.Instance.AttachInventoryItem(mRemovedConsumableItems[0].oid, acceptableSloId, RestoredConsumableHandler);
			}
			else
			{
				RestoredConsumableHandler(false);
			}
		}
		else if(mRestoreConsumableItemsCallback != null)
		{
			mRestoreConsumableItemsCallback(mRestoreConsumableItemsCallData);
		}
	}
	
	private void RestoredConsumableHandler(bool success)
	{
		// Advances the queue whatever the result, so one failure does not stop the chain.
		mRemovedConsumableItems.RemoveAt(0);
		RestoreConsumableItem();
	}
	
	private void UpdateUIHandler(List<GSFPlayerItem> items, object callData)
	{
		mUIManager.Update(items);
	}
	
	private void ParticleEffectsHandler(string path, object obj, object param)
	{
		// Only the first load of a path is cached. A repeated load still attaches but is not
		// added again, because Dictionary.Add would throw on a duplicate key.
		if(obj != null && obj is GameObject)
		{
			if(!mParticlesDict.ContainsKey(path))
			{
				mParticlesDict.Add(path, (GameObject)obj);
			}

			// param must be the PlayerData passed to LoadAsset in the item-based AttachToPlayer.
			PlayerData userData = (PlayerData)param;
			
			AttachToPlayer(userData.playerItem, path, userData.playerId, userData.updatePlayerState, userData.removePrevious);
		}
	}

	/// <summary>
	/// Same caching rule as ParticleEffectsHandler, then AttachTransferableToPlayer is repeated,
	/// now finding the prefab cached.
	/// </summary>
	private void TransferableParticleEffectsHandler(string path, object obj, object param)
	{
		if(obj != null && obj is GameObject)
		{
			if(!mParticlesDict.ContainsKey(path))
			{
				mParticlesDict.Add(path, (GameObject)obj);
			}

			TransferablePlayerData userData = (TransferablePlayerData)param;
			
			AttachTransferableToPlayer(path, userData.playerItemId, userData.playerId, userData.timeLeft);
		}
	}

	private void FishingGameHandler ( FishingWaterSetup.Params parameters ) 
	{
		// Stores the position for later no-bait fishing cast syncs.
		mBobberPosition = parameters.bobberPosition;
	}
}
