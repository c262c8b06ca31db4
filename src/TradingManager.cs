/*
 * Runs a two-player trade of items and currency on top of a multiplayer quest. The static Instance
 * drives the invitation handshake through ClientLFGManager, syncs the local offer's three slots
 * through TradingServicesManager, and shows both sides in TradingUIManager. The initiator requests
 * an LFG context and invites the other player, while the invitee's SendQuestInvite event sets the
 * context and accepts; both paths end in StartQuestHandler opening the UI. Any change to either
 * offer clears both ready marks, and server events for acceptance, transaction and quest
 * completion finish the trade. FrameUpdate listeners enforce timeouts and abort on travel, and
 * CloseTradingSession removes listeners, abandons the quest and exits the building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TradingManager
{
	private const float cExpiryTime = 5.0f;

	private const string cTrade = "Trade";

	public static readonly TradingManager Instance = new TradingManager();

	private ClientLFGManager mLfgManager = new ClientLFGManager();

	private TradingUIManager mUiManager = new TradingUIManager();

	private TradingServicesManager mServicesManager = new TradingServicesManager();

	private int mCurrencyAmount;

	/// <summary>
	/// Local offer slots. Array index i is sent to the services manager as slot i + 1, because slot
	/// 0 on the wire carries the currency quantity (see UpdateOtherItem).
	/// </summary>
	private InventoryItem[] mItems = new InventoryItem[3];

	/// <summary>
	/// PlayerLeftQuest treats a departure more than 3 seconds after this time as a cancelled trade
	/// rather than a busy partner.
	/// </summary>
	private float mStartTime;

	/// <summary>
	/// Zero means no invitation timeout is running. A positive value is the time the
	/// InvitationTimeoutHandler listener was added, and CloseTradingSession checks it to decide
	/// whether to remove that listener.
	/// </summary>
	private float mInvitationTime;

	/// <summary>
	/// Same scheme as mInvitationTime, for QuestTimeoutHandler.
	/// </summary>
	private float mQuestTime;

	private bool mInitiator;

	/// <summary>
	/// Set by InitializeSession and cleared only by CloseTradingSession. While it is set, new
	/// sessions and incoming invitations are ignored.
	/// </summary>
	private bool mActive;

	/// <summary>
	/// Set by ApproveTrading and consumed by the next SetCurrencyAmount call with a non-negative
	/// amount, which then accepts the transaction.
	/// </summary>
	private bool mTradePressed;

	private bool mWarningHandlerActive;

	private bool mTransactionCompleted;

	private bool mQuestCompleted;

	/// <summary>
	/// Stops CloseTradingSession from calling ExitBuilding again after a warning path has already
	/// done so.
	/// </summary>
	private bool mBuildingExited;

	private GSFOID mOtherPlayerId;

	/// <summary>
	/// Non-null while a cancellation warning is pending. It blocks duplicate warnings, stops
	/// StartQuestHandler from opening the UI, and makes CloseTradingSession wait until the dialog
	/// is displayed.
	/// </summary>
	private WarningMessage mWarningDlg;

	public bool transactionCompleted
	{
		get
		{
			return this.mTransactionCompleted;
		}
	}

	public bool uiOpen
	{
		get
		{
			return this.mUiManager.isOpen;
		}
	}

	/// <summary>
	/// Must run before any session, so that server and object events reach this instance.
	/// </summary>
	public void Start()
	{
		this.mLfgManager.SetEventHandlers(this.ServerEventsHandler, this.ObjectEventsHandler);
		this.mServicesManager.Initialize(this.mLfgManager);
		this.mServicesManager.SetErrorHandler(this.ServiceErrorHandler);
		this.mActive = false;
	}

	public void Stop()
	{
		this.mLfgManager.RemoveEventHandlers();
		this.mServicesManager.CleanUp();
	}

	/// <summary>
	/// Initiator path. Does nothing while a session is active or when the other player has no
	/// synced instance. Otherwise it resets the session and requests the trading-post LFG context,
	/// whose handler sends the invitation.
	/// </summary>
	public void StartTradingSession(GSFOID otherPlayerId)
	{
		if (!this.mActive)
		{
			GameObject syncPlayer = PlayerInstancesManager.Instance.GetSyncPlayer(otherPlayerId.ToLong());
			if (syncPlayer != null)
			{
				this.mInitiator = true;
				this.InitializeSession(otherPlayerId);
				this.mLfgManager.GetLFGContext(null, "Location.Trading.TradingPost", GetLFGContextHandler);
			}
		}
	}

	/// <summary>
	/// Handles the named partner going away while the UI is open. It shows one cancellation warning
	/// (skipped if a warning already exists or the transaction completed), exits the building and
	/// watches for travel. The partner's portrait is hidden in every case.
	/// </summary>
	public void StopTradingSession(GSFOID playerId)
	{
		if (playerId == this.mOtherPlayerId && this.mUiManager.isOpen)
		{
			if (this.mWarningDlg == null && !this.mTransactionCompleted)
			{
				MessageDialogManager.Instance.ClearQueue();
				this.mWarningDlg = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, Localization.Instance.Get("LOC_TradingCancelled"));
				this.mWarningDlg.ConfigureOKButton(AbortTrading, "OK");
				this.mBuildingExited = true;
				this.mLfgManager.ExitBuilding(null);
				this.mWarningHandlerActive = true;
				NotificationService<float>.AddListener("FrameUpdate", WarningHandler);
			}
			this.mUiManager.ShowOtherPlayerPortrait(false);
		}
	}

	/// <summary>
	/// Only closes an open UI; it does not call CloseTradingSession itself.
	/// </summary>
	public void StopTradingSession()
	{
		if (this.mUiManager.isOpen)
		{
			this.mUiManager.Close();
		}
	}

	public void HideOtherPlayerPortrait()
	{
		if (this.mUiManager.isOpen)
		{
			this.mUiManager.ShowOtherPlayerPortrait(false);
		}
	}

	public void UpdateOtherPlayer(GSFOID playerId)
	{
		if (playerId == this.mOtherPlayerId && this.mUiManager.isOpen)
		{
			this.mUiManager.UpdateOtherPlayerPortrait();
		}
	}

	/// <summary>
	/// A negative amount counts as invalid input. Zero is sent to the partner, the trade button is
	/// disabled, and the negative value is stored, so later offer changes keep the button disabled
	/// (they only enable it when mCurrencyAmount &gt;= 0). A changed valid amount is sent and both
	/// ready marks are cleared. Example: going from 0 to 50 sends 50, while 50 again sends nothing.
	/// </summary>
	public void SetCurrencyAmount(int currencyAmount)
	{
		if (!this.mTransactionCompleted)
		{
			if (currencyAmount >= 0)
			{
				if (currencyAmount != this.mCurrencyAmount)
				{
					this.mServicesManager.UpdateCurrencyAmount(this.mOtherPlayerId, currencyAmount);
					EventReceiver.TriggerEvent("TradeButtonEnabled");
					this.mUiManager.UpdateReady(false);
					this.SetOtherReady(false);
				}
				// A pending approval is honoured here, after any change to the amount has been
				// pushed, so acceptance follows the latest value.
				if (this.mTradePressed)
				{
					this.mTradePressed = false;
					this.mLfgManager.AcceptQuestTransaction("Trade", TradeAcceptedHandler);
				}
			}
			else
			{
				this.mServicesManager.UpdateCurrencyAmount(this.mOtherPlayerId, 0);
				EventReceiver.TriggerEvent("TradeButtonDisabled");
				this.mUiManager.UpdateReady(false);
				this.SetOtherReady(false);
			}
			// Stored only after the comparisons above, which need the previous value.
			this.mCurrencyAmount = currencyAmount;
		}
	}

	/// <summary>
	/// Accepts the item only while the UI is open and the transaction is not complete, and only if
	/// the item is tradeable and has no attached items. The UI picks the slot. If that slot is
	/// occupied, the old item is withdrawn from the service and returned to inventory before the
	/// new one takes its place. Example: UI slot 2 fills mItems[2] and is sent as service slot 3.
	/// </summary>
	public bool AddItem(InventoryItem item)
	{
		bool result = false;
		if (this.mUiManager.isOpen && item.playerItem != null && item.playerItem.item != null && item.playerItem.item.isTradeable && (item.playerItem.attachedItems == null || item.playerItem.attachedItems.Count == 0) && !this.mTransactionCompleted)
		{
			int slotIndex = this.mUiManager.AddItem(item.icon);
			if (slotIndex >= 0 && slotIndex < this.mItems.Length)
			{
				if (this.mItems[slotIndex] != null)
				{
					this.mServicesManager.RemoveItem(this.mItems[slotIndex].playerItem.oid);
					InventoryManager.Instance.AddItemWithoutFilter(this.mItems[slotIndex]);
				}
				this.mItems[slotIndex] = item;
				this.mServicesManager.AddItem(this.mOtherPlayerId, this.mItems[slotIndex].playerItem, slotIndex + 1);
				// The offered item stays out of the local inventory until it is withdrawn,
				// rejected in ServiceErrorHandler or returned by EndTrading; the grid is then
				// reloaded.
				InventoryManager.Instance.RemoveItem(item);
				InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, false);
				// The trade button stays disabled while the stored currency amount is negative.
				if (this.mCurrencyAmount >= 0)
				{
					EventReceiver.TriggerEvent("TradeButtonEnabled");
				}
				this.mUiManager.UpdateReady(false);
				this.SetOtherReady(false);
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// index is 0-based like mItems. The item goes back to inventory and both ready marks are
	/// cleared.
	/// </summary>
	public void RemoveItem(int index)
	{
		if (index >= 0 && index < this.mItems.Length && this.mItems[index] != null && !this.mTransactionCompleted)
		{
			this.mServicesManager.RemoveItem(this.mItems[index].playerItem.oid);
			InventoryManager.Instance.AddItemWithoutFilter(this.mItems[index]);
			InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, false);
			this.mItems[index] = null;
			if (this.mCurrencyAmount >= 0)
			{
				EventReceiver.TriggerEvent("TradeButtonEnabled");
			}
			this.mUiManager.UpdateReady(false);
			this.SetOtherReady(false);
		}
	}

	public void SetOtherReady(bool isReady)
	{
		this.mUiManager.UpdateOtherReady(isReady);
	}

	/// <summary>
	/// Does not accept directly. It flags the press and raises CurrencyAmountUpdate, and the next
	/// non-negative SetCurrencyAmount call performs the acceptance.
	/// </summary>
	public void ApproveTrading()
	{
		if (!this.mTransactionCompleted)
		{
			this.mTradePressed = true;
			NotificationService<bool>.Notify("CurrencyAmountUpdate", true);
		}
	}

	/// <summary>
	/// Unless the quest completed, every offered item is withdrawn from the service and returned to
	/// inventory before the session is closed.
	/// </summary>
	public void EndTrading()
	{
		if (!this.mQuestCompleted)
		{
			for (int i = 0; i < this.mItems.Length; i++)
			{
				if (this.mItems[i] != null)
				{
					this.mServicesManager.RemoveItem(this.mItems[i].playerItem.oid);
					InventoryManager.Instance.AddItemWithoutFilter(this.mItems[i]);
					this.mItems[i] = null;
				}
			}
		}
		InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, false);
		this.CloseTradingSession();
	}

	public void NotifyNonMember()
	{
		if (!this.IsBusy())
		{
			BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.TradeAlert, "trading");
		}
	}

	/// <summary>
	/// Returns true if a task, mission, multiplayer quest, dressing-area load, loading screen,
	/// transition, reward sequence, fishing UI or any listed menu is active. When none of these
	/// applies, the ExitMessage menu's visibility decides.
	/// </summary>
	public bool IsBusy()
	{
		if (TaskController.Instance.currentTask == null && TaskController.Instance.currentMission == null && !QuestManager.Instance.isMultiplayerRunning && !USDressingArea.loading && !AWLoadingScreen.isActive && !PlayerController.IsUIPaused && !TransitionManager.Instance.QueueActive("TransitionQueue") && !RewardSequenceManager.Instance.isActive && !FishingGameState.fishingUIActive && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.DressZing) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Journal) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Fishing) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.AquariumEdit) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.WheelGame) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.ZoneMap) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.WorldShop) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.NPCShop) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.HomeShop) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.SteamStore) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.TaskDescription) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.TaskDeclined) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MessageCenter) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MissionDetails) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.HelpGuide) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Options) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.GameSettings) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Notification) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Logout))
		{
			return HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.ExitMessage);
		}
		return true;
	}

	/// <summary>
	/// Travel means the loading screen is up or the TransitionQueue is active. The timeout and
	/// warning handlers abort the session on it.
	/// </summary>
	private bool IsTravelling()
	{
		if (!AWLoadingScreen.isActive)
		{
			return TransitionManager.Instance.QueueActive("TransitionQueue");
		}
		return true;
	}

	/// <summary>
	/// Handles a service error with action code 5 on an item that has a slot. If the item matches
	/// the local item in that 1-based slot, it is removed from the UI and returned to inventory,
	/// and the currency amount is sent again, clamped to 0 when the stored value is negative. The
	/// not-tradeable warning appears even when no local slot matches.
	/// </summary>
	private void ServiceErrorHandler(GSFSynchronizableObject item, short action)
	{
		if (item != null && item.state.ContainsKey("slot") && action == 5)
		{
			int slot = int.Parse(item.state["slot"]);
			if (slot >= 1 && slot <= 3 && this.mItems[slot - 1] != null && this.mItems[slot - 1].playerItem.oid == item.instanceID)
			{
				this.mUiManager.RemoveItem(slot);
				InventoryManager.Instance.AddItemWithoutFilter(this.mItems[slot - 1]);
				InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, false);
				this.mItems[slot - 1] = null;
				this.mServicesManager.UpdateCurrencyAmount(this.mOtherPlayerId, Math.Max(this.mCurrencyAmount, 0));
			}
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, Localization.Instance.Get("LOC_TradingNotTradeable"));
		}
	}

	private void ServerEventsHandler(GSFOID senderId, GSFOID questId, GSFOID playerQuestId, NotificationTypes eventType)
	{
		switch (eventType)
		{
		// Invitee path. Ignored while a session is active; otherwise it starts a 5-second
		// invitation timeout and joins the sender's quest context.
		case NotificationTypes.SendQuestInvite:
			if (!this.mActive)
			{
				this.mInitiator = false;
				this.InitializeSession(senderId);
				this.mInvitationTime = Time.time;
				NotificationService<float>.AddListener("FrameUpdate", InvitationTimeoutHandler);
				this.mLfgManager.SetLFGContext(senderId, playerQuestId, SetLFGContextHandler);
			}
			break;
		// Enough players have joined, so the invitation timeout stops. If the UI is not open yet,
		// a 5-second quest-start timeout begins and the quest is started.
		case NotificationTypes.MinPlayersToStartReached:
			if (this.mLfgManager.playerQuestId == playerQuestId)
			{
				this.mInvitationTime = 0f;
				NotificationService<float>.RemoveListener("FrameUpdate", InvitationTimeoutHandler);
				if (!this.mUiManager.isOpen)
				{
					this.mQuestTime = Time.time;
					NotificationService<float>.AddListener("FrameUpdate", QuestTimeoutHandler);
					this.mLfgManager.StartQuest(StartQuestHandler);
				}
			}
			break;
		// Quest start confirmed: the quest timeout stops and the UI opens if it is not already
		// open.
		case NotificationTypes.QuestStarted:
			if (this.mLfgManager.playerQuestId == playerQuestId)
			{
				this.mQuestTime = 0f;
				NotificationService<float>.RemoveListener("FrameUpdate", QuestTimeoutHandler);
				if (!this.mUiManager.isOpen)
				{
					this.StartQuestHandler(this.mLfgManager.quest, playerQuestId, true);
				}
			}
			break;
		case NotificationTypes.PlayerLeftQuest:
			// Handles only the other player leaving this quest, and only when no warning is
			// already shown.
			if (!(this.mOtherPlayerId == senderId) || this.mLfgManager.playerQuestId != playerQuestId || this.mWarningDlg != null)
			{
				break;
			}
			// A departure within 3 seconds of the start means the partner is busy; a later one is
			// a cancellation. Example: at 2.5 s the initiator sees LOC_TradingBusy, while the
			// invitee aborts without a dialog.
			bool sessionStarted = Time.time - this.mStartTime > 3f;
			string messageKey = "LOC_TradingBusy";
			if (sessionStarted)
			{
				messageKey = "LOC_TradingCancelled";
			}
			if (!sessionStarted)
			{
				this.mUiManager.Show(false);
			}
			if (sessionStarted || this.mInitiator)
			{
				MessageDialogManager.Instance.ClearQueue();
				this.mWarningDlg = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, Localization.Instance.Get(messageKey));
				this.mWarningDlg.ConfigureOKButton(AbortTrading, "OK");
				this.mBuildingExited = true;
				this.mLfgManager.ExitBuilding(null);
				this.mUiManager.ShowOtherPlayerPortrait(false);
				this.mWarningHandlerActive = true;
				NotificationService<float>.AddListener("FrameUpdate", WarningHandler);
			}
			else
			{
				this.AbortTrading();
			}
			break;
		case NotificationTypes.TransactionAccepted:
			// From the other player, this marks them ready. When the sender matches the
			// player-quest id, the transaction is finalised instead.
			if (this.mOtherPlayerId == senderId && this.mLfgManager.playerQuestId == playerQuestId)
			{
				this.SetOtherReady(true);
			}
			else if (this.mLfgManager.playerQuestId == senderId)
			{
				this.mLfgManager.FinalizeQuestTransaction("Trade");
			}
			break;
		case NotificationTypes.TransactionCompleted:
			// Once set, offers and approvals are ignored and StopTradingSession skips its warning.
			if (this.mLfgManager.playerQuestId == senderId)
			{
				this.mTransactionCompleted = true;
			}
			break;
		case NotificationTypes.QuestCompleted:
			if (this.mLfgManager.playerQuestId == playerQuestId)
			{
				this.mLfgManager.CompleteQuest(CompleteQuestHandler);
			}
			break;
		}
	}

	/// <summary>
	/// Handles only the other player's item events. Additions and state changes fetch the item to
	/// refresh the partner's side, and removals read the services manager's cached copy to learn
	/// its slot.
	/// </summary>
	private void ObjectEventsHandler(GSFOID senderId, GSFOID itemId, GSFOID playerItemId, ClientLFGManager.ObjectEvent eventType)
	{
		if (!(senderId == this.mOtherPlayerId))
		{
			return;
		}
		switch (eventType)
		{
		case ClientLFGManager.ObjectEvent.Add:
		case ClientLFGManager.ObjectEvent.ChangeState:
			this.mServicesManager.GetItem(playerItemId, UpdateOtherItem);
			break;
		case ClientLFGManager.ObjectEvent.Remove:
		{
			GSFSynchronizableObject cachedItem = this.mServicesManager.GetCachedItem(playerItemId);
			this.RemoveOtherItem(cachedItem, playerItemId);
			break;
		}
		}
	}

	/// <summary>
	/// Runs every frame while an invitation is pending and closes the session after 5 seconds or as
	/// soon as travel starts. The timer is zeroed first, so CloseTradingSession skips removing this
	/// listener again.
	/// </summary>
	private void InvitationTimeoutHandler(float delta)
	{
		if ((this.mInvitationTime > 0f && Time.time > this.mInvitationTime + 5f) || this.IsTravelling())
		{
			this.mInvitationTime = 0f;
			NotificationService<float>.RemoveListener("FrameUpdate", InvitationTimeoutHandler);
			this.CloseTradingSession();
		}
	}

	/// <summary>
	/// Same scheme for the quest-start wait, keyed on mQuestTime.
	/// </summary>
	private void QuestTimeoutHandler(float delta)
	{
		if ((this.mQuestTime > 0f && Time.time > this.mQuestTime + 5f) || this.IsTravelling())
		{
			this.mQuestTime = 0f;
			NotificationService<float>.RemoveListener("FrameUpdate", QuestTimeoutHandler);
			this.CloseTradingSession();
		}
	}

	/// <summary>
	/// While a cancellation warning is on screen, travelling closes the session without waiting for
	/// OK.
	/// </summary>
	private void WarningHandler(float delta)
	{
		if (this.IsTravelling() && this.mWarningDlg != null && this.mWarningDlg.IsDisplayed)
		{
			this.mWarningHandlerActive = false;
			NotificationService<float>.RemoveListener("FrameUpdate", WarningHandler);
			this.CloseTradingSession();
		}
	}

	/// <summary>
	/// Resets all per-session state, including the three offer slots, before either side's
	/// handshake begins; the session counts as active from here.
	/// </summary>
	private void InitializeSession(GSFOID otherPlayerId)
	{
		this.mCurrencyAmount = 0;
		this.mStartTime = Time.time;
		this.mInvitationTime = 0f;
		this.mQuestTime = 0f;
		this.mActive = true;
		this.mTradePressed = false;
		this.mWarningHandlerActive = false;
		this.mTransactionCompleted = false;
		this.mQuestCompleted = false;
		this.mBuildingExited = false;
		this.mOtherPlayerId = otherPlayerId;
		this.mWarningDlg = null;
		for (int i = 0; i < this.mItems.Length; i++)
		{
			this.mItems[i] = null;
		}
	}

	/// <summary>
	/// Partner state arrives keyed by slot. Slot 0 with a quantity is their currency; slots 1 to 3
	/// with a path are items whose texture loads asynchronously, with the slot passed through.
	/// Every partner change clears both ready marks.
	/// </summary>
	private void UpdateOtherItem(GSFSynchronizableObject item, object callData)
	{
		if (item != null && item.state.ContainsKey("slot"))
		{
			int slot = int.Parse(item.state["slot"]);
			if (slot == 0 && item.state.ContainsKey("quantity"))
			{
				int amount = int.Parse(item.state["quantity"]);
				this.mUiManager.UpdateOtherCurrencyAmount(amount);
				if (this.mCurrencyAmount >= 0)
				{
					EventReceiver.TriggerEvent("TradeButtonEnabled");
				}
				this.mUiManager.UpdateReady(false);
				this.SetOtherReady(false);
			}
			else if (slot >= 1 && slot <= 3 && item.state.ContainsKey("path"))
			{
				string assetPath = item.state["path"];
				DownloadManager.LoadAsset(assetPath, ShowOtherPlayerItem, typeof(Texture2D), slot, false, false);
				if (this.mCurrencyAmount >= 0)
				{
					EventReceiver.TriggerEvent("TradeButtonEnabled");
				}
				this.mUiManager.UpdateReady(false);
				this.SetOtherReady(false);
			}
			else
			{
				Debugger.LogError("Update: Other player's item " + item.instanceID + " missing data");
			}
		}
		else
		{
			Debugger.LogError("Update: Other player's item null or invalid");
		}
	}

	/// <summary>
	/// Callback for the texture load; param carries the 1-based slot.
	/// </summary>
	private void ShowOtherPlayerItem(string path, object image, object param)
	{
		if (image != null && image is Texture2D)
		{
			this.mUiManager.UpdateOtherItem((int)param, (Texture2D)image);
		}
		else
		{
			Debugger.LogError("Update: Other player's item's image null or invalid");
		}
	}

	/// <summary>
	/// Clears the partner's icon in the cached item's slot and resets both ready marks.
	/// </summary>
	private void RemoveOtherItem(GSFSynchronizableObject item, GSFOID playerItemId)
	{
		if (item != null && item.state.ContainsKey("slot"))
		{
			int slot = int.Parse(item.state["slot"]);
			this.mUiManager.UpdateOtherItem(slot, null);
			if (this.mCurrencyAmount >= 0)
			{
				EventReceiver.TriggerEvent("TradeButtonEnabled");
			}
			this.mUiManager.UpdateReady(false);
			this.SetOtherReady(false);
		}
		else
		{
			Debugger.LogError("Remove: Other player's item " + playerItemId + " null or invalid");
		}
	}

	/// <summary>
	/// Initiator side. Once the context arrives and the UI is not yet open, it invites the other
	/// player and starts the 5-second invitation timeout.
	/// </summary>
	private void GetLFGContextHandler(GSFQuest quest, GSFOID playerQuestId)
	{
		if (!(quest == null) && !(playerQuestId == null) && !this.mUiManager.isOpen)
		{
			List<GSFOID> list = new List<GSFOID>();
			list.Add(this.mOtherPlayerId);
			this.mLfgManager.SendQuestInvitations(list);
			this.mInvitationTime = Time.time;
			NotificationService<float>.AddListener("FrameUpdate", InvitationTimeoutHandler);
		}
	}

	/// <summary>
	/// Invitee side: after the context is joined, the quest is accepted.
	/// </summary>
	private void SetLFGContextHandler(GSFQuest quest, GSFOID playerQuestId)
	{
		if (!(quest == null) && !(playerQuestId == null) && !this.mUiManager.isOpen)
		{
			this.mLfgManager.AcceptQuest(AcceptQuestHandler);
		}
	}

	/// <summary>
	/// After acceptance, a busy player closes the session. Otherwise the UI opens at once if the
	/// quest can be played, or the quest is started first if it can only be started.
	/// </summary>
	private void AcceptQuestHandler(GSFQuest quest, GSFOID playerQuestId, bool isAccepted, bool canStart, bool canPlay)
	{
		if (!(quest == null) && !(playerQuestId == null) && isAccepted && !this.mUiManager.isOpen)
		{
			if (this.IsBusy())
			{
				this.CloseTradingSession();
			}
			else if (canPlay)
			{
				this.StartQuestHandler(quest, playerQuestId, true);
			}
			else if (canStart)
			{
				this.mLfgManager.StartQuest(StartQuestHandler);
			}
		}
	}

	/// <summary>
	/// Final check before the UI opens: a busy player closes the session instead. Service state is
	/// cleared first, and the UI stays closed if a warning dialog is pending.
	/// </summary>
	private void StartQuestHandler(GSFQuest quest, GSFOID playerQuestId, bool isStarted)
	{
		if (!(quest == null) && !(playerQuestId == null) && isStarted && !this.mUiManager.isOpen)
		{
			if (this.IsBusy())
			{
				this.CloseTradingSession();
				return;
			}
			this.mServicesManager.Clear();
			if (this.mWarningDlg == null)
			{
				this.mUiManager.Open(this.mOtherPlayerId);
			}
		}
	}

	/// <summary>
	/// Local acceptance succeeded, so the trade button is disabled and the local side shows ready.
	/// </summary>
	private void TradeAcceptedHandler(GSFQuest quest, GSFOID playerQuestId)
	{
		if (!(quest == null) && !(playerQuestId == null))
		{
			EventReceiver.TriggerEvent("TradeButtonDisabled");
			this.mUiManager.UpdateReady(true);
		}
	}

	/// <summary>
	/// Adds each award with a positive delta to the inventory, copying the award asset's map onto
	/// the item first, then refreshes inventory and stats. mQuestCompleted stops EndTrading from
	/// returning items and CloseTradingSession from abandoning the quest.
	/// </summary>
	private void CompleteQuestHandler(GSFQuest quest, GSFOID playerQuestId, bool isCompleted, List<GSFQuestAwardElement> awards)
	{
		if (!(quest == null) && !(playerQuestId == null))
		{
			foreach (GSFQuestAwardElement award in awards)
			{
				if (award.playerItem != null && award.delta > 0)
				{
					award.playerItem.item.assetMap = award.asset.assetMap;
					InventoryManager.Instance.BuildGSFItem(award.playerItem, true);
				}
			}
			InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, false);
			PlayerStatsUpdater.Instance.GetPlayerStats();
			this.mQuestCompleted = true;
			this.mUiManager.Close();
		}
	}

	/// <summary>
	/// OK callback of the warning dialog and the invitee's silent abort. Clearing mWarningDlg first
	/// keeps CloseTradingSession from taking its early return.
	/// </summary>
	private void AbortTrading()
	{
		this.mWarningDlg = null;
		this.mUiManager.Close();
	}

	/// <summary>
	/// Ends the session. A warning that exists but is not displayed yet makes this return without
	/// doing anything; a displayed one is dropped along with the dialog queue. Listeners are
	/// removed only for timers and handlers still running, the quest is abandoned unless completed,
	/// and the building is exited unless a warning path already did.
	/// </summary>
	private void CloseTradingSession()
	{
		if (this.mWarningDlg != null)
		{
			if (!this.mWarningDlg.IsDisplayed)
			{
				return;
			}
			this.mWarningDlg = null;
			MessageDialogManager.Instance.ClearQueue();
		}
		if (this.mInvitationTime > 0f)
		{
			NotificationService<float>.RemoveListener("FrameUpdate", InvitationTimeoutHandler);
		}
		if (this.mQuestTime > 0f)
		{
			NotificationService<float>.RemoveListener("FrameUpdate", QuestTimeoutHandler);
		}
		if (this.mWarningHandlerActive)
		{
			NotificationService<float>.RemoveListener("FrameUpdate", WarningHandler);
		}
		if (!this.mQuestCompleted)
		{
			this.mLfgManager.AbandonQuest(null);
		}
		if (!this.mBuildingExited)
		{
			this.mLfgManager.ExitBuilding(null);
		}
		this.mOtherPlayerId = null;
		this.mActive = false;
	}
}
