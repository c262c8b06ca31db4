/*
 * Drives the trading window for a trade with one other player. Open loads the layout
 * asynchronously. OnTradingLayoutLoaded then pauses the player, registers button and currency
 * handlers, fills names, builds two portrait cameras and loads the inventory. CloseTradingUI
 * undoes those steps and ends trading. Data about the other player that arrives while the window
 * is closed is buffered in mOtherPlayerData and replayed on opening. Slots are numbered 1 to
 * cMaxItems in widget and event names, while calls into TradingManager use zero-based slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TradingUIManager
{
	/// <summary>
	/// Valid slot numbers are 1 to 3.
	/// </summary>
	public const int cMaxItems = 3;
	private const string cTradingLayout = "UI/Layouts/Trading_Layout.txt";

	private bool mIsOpen;
	private bool mOtherIsReady;
	private GSFOID mOtherPlayerId;
	private GameObject mLeftCamera;
	private GameObject mRightCamera;

	private List<EventDelegate> mEventDelegates = new List<EventDelegate>();
	/// <summary>
	/// Buffer while closed: key 0 holds the other player's currency as an int, keys 1 to 3 hold
	/// item textures; each key keeps only its latest value.
	/// </summary>
	private Dictionary<int, object> mOtherPlayerData = new Dictionary<int, object>();

	public bool isOpen
	{
		get
		{
			return mIsOpen;
		}
	}

	public void Open(GSFOID otherPlayerId)
	{
		mOtherPlayerId = otherPlayerId;

		RewardSequenceAsyncManager.Instance.StopSequence();

		// Setup continues in OnTradingLayoutLoaded when the asset arrives, so isOpen stays false
		// until then.
		DownloadManager.LoadAsset(cTradingLayout, OnTradingLayoutLoaded, typeof(TreeNode), null, false);
	}

	public void Close()
	{
		// Null because CloseTradingUI doubles as the TradingCancelled click handler, which takes
		// an event parameter.
		CloseTradingUI(null);
	}

	public void Show(bool show)
	{
		EventReceiver.TriggerEvent("ShowTradingUI", show);
	}

	public void ShowOtherPlayerPortrait(bool show)
	{
		EventReceiver.TriggerEvent("ShowOtherPlayerPortrait", show);
	}

	public void UpdateOtherPlayerPortrait()
	{
		if (mRightCamera != null)
		{
			// The previous camera is destroyed first so repeated refreshes do not pile up portrait
			// cameras.
			GameObject.DestroyImmediate(mRightCamera);
		}

		GameObject playerObj = null;

		if (mOtherPlayerId != null)
		{
			playerObj = PlayerInstancesManager.Instance.GetSyncPlayer(mOtherPlayerId.ToLong());
		}

		if (playerObj != null)
		{
			// The other player's camera renders only the NPCSyncPlayer and Hidden layers; the
			// local player's camera renders only Avatar.
			int syncPlayerReverseLayerMask = 1 << RaycastLayer.NPCSyncPlayer | 1 << RaycastLayer.Hidden;

			mRightCamera = AddPortrait(playerObj, "TradingRenderTextureR", syncPlayerReverseLayerMask);
			if (mRightCamera != null)
			{
				mRightCamera.AddComponent<TradingAvatarCameraNotifier>();
			}

			ShowOtherPlayerPortrait(true);
		}
	}

	/// <summary>
	/// Returns the zero-based slot under the mouse, or -1 when it is not over a slot widget 1 to 3.
	/// Example: a widget whose name starts with My and ends in 2 fills slot 2 and returns 1.
	/// </summary>
	public int AddItem(Texture2D itemImage)
	{
		int slotNumber = 0;

		// Hide item under mouse to get item underneath it...
		UIWidget widgetUnderMouse = UIManager.Instance.widgetUnderMouse;

		// Hides the top-level ancestor of the dragged widget so FindVisibleWidget sees what lies
		// beneath it.
		ShowWidget(widgetUnderMouse, false);
		// Get item underneath mouse.
		Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		// Mouse y counts up from the bottom, so it is flipped to count from the top, then divided
		// by the UI scale to match widget coordinates.
		mousePos /= UIManager.Instance.resolutionScale;
		UIWidget currentWidget = UIManager.Instance.root.FindVisibleWidget(mousePos);

		if (currentWidget != null && currentWidget.name.StartsWith("My"))
		{
			// Get slot number from name.
			string slotNum = currentWidget.name.Substring(currentWidget.name.Length - 1);

			if (int.TryParse(slotNum, out slotNumber))
			{
				if (slotNumber >= 1 && slotNumber <= cMaxItems)
				{
					EventReceiver.TriggerEvent("TradingImage" + slotNumber, itemImage);
					EventReceiver.TriggerEvent("TradingText" + slotNumber, false);
					EventReceiver.TriggerEvent("ShowRemoveItem" + slotNumber, true);
				}
				else
					slotNumber = 0;
			}
		}

		// Restores the hidden widget whether or not a slot was found.
		ShowWidget(widgetUnderMouse, true);

		return slotNumber - 1;
	}

	public void RemoveItem(int slotNumber)
	{
		if (slotNumber >= 1 && slotNumber <= cMaxItems)
		{
			RemoveItemFromDisplay(slotNumber);
		}
	}

	/// <summary>
	/// Walks up the parents and toggles the ancestor directly under the UI root; a widget without a
	/// parent is left alone.
	/// </summary>
	private void ShowWidget(UIWidget widget, bool show)
	{
		if (widget != null && widget.parent != null)
		{
			if (widget.parent == UIManager.Instance.root)
			{
				widget.visible = show;
			}
			else
			{
				ShowWidget(widget.parent, show);
			}
		}
	}

	private void OnTradingLayoutLoaded(string path, object node, object param)
	{
		// A layout load while already open does nothing.
		if (mIsOpen)
			return;

		// If TradingManager reports busy, no window is built and trading is ended instead.
		if (TradingManager.Instance.IsBusy())
		{
			TradingManager.Instance.EndTrading();
			return;
		}

		// hide player and disable player input
		USPausePlayer.PausePlayer();
		HUDManager.Instance.ToggleTrading(true);

		// Each listener and delegate registered here is removed again in CloseTradingUI.
		NotificationService<int>.AddListener("CurrencyAmount", UpdateCurrencyAmount);
		AddEventDelegate("RemoveItem", RemoveItem);
		AddEventDelegate("TradingApproved", ApproveTrading);
		AddEventDelegate("TradingCancelled", CloseTradingUI);

		UIManager.Instance.SerializeFrom(node as TreeNode);

		EventReceiver.TriggerEvent("PlayerName", GetNameUtil.GetWorldName(ClientManager.Instance.player));

		string otherPlayerName = string.Empty;

		if (mOtherPlayerId != null && PlayerInstancesManager.Instance.GetSpawnInfo.ContainsKey(mOtherPlayerId))
			otherPlayerName = PlayerInstancesManager.Instance.GetSpawnInfo[mOtherPlayerId].playerName;

		EventReceiver.TriggerEvent("OtherPlayerName", otherPlayerName);

		// Replays data that arrived while closed; the buffer is cleared right after.
		foreach (KeyValuePair<int, object> dataPair in mOtherPlayerData)
		{
			if (dataPair.Key == 0)
				EventReceiver.TriggerEvent("OtherPlayerAWCoins", (int)dataPair.Value);
			else
				EventReceiver.TriggerEvent("OtherTradingImage" + dataPair.Key, (Texture2D)dataPair.Value);
		}

		UpdateOtherReady(mOtherIsReady);

		mOtherPlayerData.Clear();

		mLeftCamera = AddPortrait(PlayerController.Instance.gameObject, "TradingRenderTextureL", 1 << RaycastLayer.Avatar);
		UpdateOtherPlayerPortrait();

		mIsOpen = true;

		// Keeps the current filter when it is unset or one of the listed categories; any other
		// category is replaced by Clothing.
		if (InventoryManager.currentFilterCategory == default(ItemFilterType) ||
			InventoryManager.currentFilterCategory == ItemFilterType.Clothing ||
			InventoryManager.currentFilterCategory == ItemFilterType.Decoration ||
			InventoryManager.currentFilterCategory == ItemFilterType.MazeItem ||
			InventoryManager.currentFilterCategory == ItemFilterType.HouseCategory ||
			InventoryManager.currentFilterCategory == ItemFilterType.ConsumableCategory)
		{
			InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, false);
		}
		else
		{
			InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, ItemFilterType.Clothing, false);
		}
	}

	/// <summary>
	/// Clones the scene's Portrait Camera for a trading widget and returns the clone, or null when
	/// no such camera exists.
	/// </summary>
	private GameObject AddPortrait(GameObject player, string widgetName, int mask)
	{
		GameObject newCamera = null;
		GameObject origCamera = GameObject.Find("Portrait Camera");

		if (origCamera != null)
		{
			newCamera = GameObject.Instantiate(origCamera);
			newCamera.name = widgetName;

			GameObject animObject = Tools.GetAnimationObject(player);
			if (animObject == null)
				animObject = player;

			PlayerAvatarCam pavCam = origCamera.GetComponent<PlayerAvatarCam>();

			// The local player's clone sits beside the original camera with its current pose.
			// Another player's clone is attached to that player's animation object at the original
			// pose stored in PlayerAvatarCam.
			if (player == PlayerController.Instance.gameObject)
			{
				newCamera.transform.parent = origCamera.transform.parent;
				newCamera.transform.localPosition = pavCam.transform.localPosition;
				newCamera.transform.localRotation = pavCam.transform.localRotation;
			}
			else
			{
				newCamera.transform.parent = animObject.transform;
				newCamera.transform.localPosition = pavCam.origLocalPosition;
				newCamera.transform.localRotation = pavCam.origLocalRotation;
			}

			PlayerAvatarCam newCam = newCamera.GetComponent<PlayerAvatarCam>();
			// The copied PlayerAvatarCam is removed so only USTradingAvatarCamera drives the
			// clone.
			GameObject.DestroyImmediate(newCam);

			// put an avatar cameras component on our new avatar camera
			USTradingAvatarCamera avatarCamera = newCamera.AddComponent<USTradingAvatarCamera>();
			avatarCamera.SetRenderTexture(widgetName);
			avatarCamera.SetCullingMask(mask);
		}

		return newCamera;
	}

	private void UpdateCurrencyAmount(int currencyAmount)
	{
		TradingManager.Instance.SetCurrencyAmount(currencyAmount);
	}

	private void RemoveItem(object param)
	{
		// The slot arrives as a string such as "2"; removal is ignored once the transaction is
		// completed.
		if (param != null && param is string && !TradingManager.Instance.transactionCompleted)
		{
			int slotNumber;

			if (int.TryParse((string)param, out slotNumber))
			{
				if (slotNumber >= 1 && slotNumber <= cMaxItems)
				{
					RemoveItemFromDisplay(slotNumber);
					// TradingManager takes the zero-based index, so slot 2 becomes 1.
					TradingManager.Instance.RemoveItem(slotNumber - 1);
				}
			}
		}
	}

	private void RemoveItemFromDisplay(int slotNumber)
	{
		// Remove texture from slot
		EventReceiver.TriggerEvent("TradingImage" + slotNumber, null);
		// Set text in slot
		EventReceiver.TriggerEvent("TradingText" + slotNumber, true);
		// Hide button
		EventReceiver.TriggerEvent("ShowRemoveItem" + slotNumber, false);
	}

	private void ApproveTrading(object param)
	{
		TradingManager.Instance.ApproveTrading();
	}

	/// <summary>
	/// Undoes the setup only when open, but always ends trading, even if the layout never finished
	/// loading.
	/// </summary>
	private void CloseTradingUI(object param)
	{
		if (mIsOpen)
		{
			// show player and enable player input
			USResumePlayer.ResumePlayer();
			EventReceiver.TriggerEvent("CloseTradingUI", null);
			HUDManager.Instance.ToggleTrading(false);

			NotificationService<int>.RemoveListener("CurrencyAmount", UpdateCurrencyAmount);
			RemoveEventDelegates();

			if (mLeftCamera != null)
			{
				GameObject.DestroyImmediate(mLeftCamera);
			}

			if (mRightCamera != null)
			{
				GameObject.DestroyImmediate(mRightCamera);
			}

			mIsOpen = false;
		}

		TradingManager.Instance.EndTrading();
	}

	public void UpdateOtherCurrencyAmount(int currencyAmount)
	{
		if (mIsOpen)
		{
			// Add new currency amount
			EventReceiver.TriggerEvent("OtherPlayerAWCoins", currencyAmount.ToString());
			// Set other player to 'not ready' since items have changed.
			UpdateOtherReady(false);
		}
		else
		{
			// Remove then Add keeps only the newest amount, since Dictionary.Add throws on an
			// existing key.
			mOtherPlayerData.Remove(0);
			mOtherPlayerData.Add(0, currencyAmount);
		}
	}

	public void UpdateOtherItem(int slotNumber, Texture2D itemImage)
	{
		if (slotNumber >= 1 && slotNumber <= cMaxItems)
		{
			if (mIsOpen)
			{
				// Add new item and text to slot
				EventReceiver.TriggerEvent("OtherTradingImage" + slotNumber, itemImage);
				// Set other player to 'not ready' since items have changed.
				UpdateOtherReady(false);
			}
			else
			{
				mOtherPlayerData.Remove(slotNumber);
				mOtherPlayerData.Add(slotNumber, itemImage);
			}
		}
	}

	public void UpdateReady(bool isReady)
	{
		if (mIsOpen)
		{
			EventReceiver.TriggerEvent("PlayerNotReady", !isReady);
			EventReceiver.TriggerEvent("PlayerReady", isReady);
		}
	}

	public void UpdateOtherReady(bool isReady)
	{
		if (mIsOpen)
		{
			EventReceiver.TriggerEvent("OtherPlayerNotReady", !isReady);
			EventReceiver.TriggerEvent("OtherPlayerReady", isReady);
		}

		// Stored even while closed so OnTradingLayoutLoaded can show it later.
		mOtherIsReady = isReady;
	}

	private void AddEventDelegate(string eventName, EventDelegate.EvntDelegate eventHandler)
	{
		EventDelegate eventDelegate = new EventDelegate();
		// Registers under the name plus ": Click" and keeps the delegate so RemoveEventDelegates
		// can unregister it.
		eventDelegate.eventName = eventName + ": Click";
		eventDelegate.callback = eventHandler;

		EventReceiver.RegisterEvent(eventDelegate);
		mEventDelegates.Add(eventDelegate);
	}

	private void RemoveEventDelegates()
	{
		foreach (EventDelegate eventDelegate in mEventDelegates)
		{
			EventReceiver.UnregisterEvent(eventDelegate);
		}

		mEventDelegates.Clear();
	}
}
