using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dressing of avatars: the avatar slots (GET_SLOTS), the active avatar's current outfit
/// (GET_OUTFIT_ITEMS), the dress and undress requests, putting item models on an avatar's game
/// object and taking them off, and the avatar switcher of the dressing room.
/// </summary>
public class DressAvatarManager : BaseCommunicationManager
{
	public enum Mode
	{
		Outfit,
		SwitchAvatar
	}

	public delegate void SetupCallback();

	public static readonly DressAvatarManager Instance	= new DressAvatarManager();

	/// <summary>
	/// The wearable slot types, in the order the server lists its slots.
	/// </summary>
	private static readonly ItemType[] mSlotOrder = {
		ItemType.Back, ItemType.Face, ItemType.Hands, ItemType.Hat, ItemType.Jacket,
		ItemType.LowerBody, ItemType.Shoes, ItemType.UpperBody, ItemType.RightHand
	};

	private Dictionary<GSFOID, ItemType> mSlotKeys	= new Dictionary<GSFOID, ItemType>();
	private Dictionary<ItemType, GSFOID> mSlotOIDs	= new Dictionary<ItemType, GSFOID>();
	private bool mSlotsLoaded						= false;
	private Outfit mCurrentAttire					= null;
	private Switcher mSwitcher						= new Switcher();

	/// <summary>
	/// Index in AvatarManager.Instance.GSFPlayerAvatars of the avatar that was active when the
	/// dressing room opened.
	/// </summary>
	public int originalAvatar						= 0;

	public Dictionary<GSFOID, ItemType> SlotKeys
	{
		get
		{
			return mSlotKeys;
		}
	}

	public Dictionary<ItemType, GSFOID> SlotOIDs
	{
		get
		{
			return mSlotOIDs;
		}
	}

	public Outfit CurrentAttire
	{
		get
		{
			return mCurrentAttire;
		}
		set
		{
			mCurrentAttire = value;
		}
	}

	public Switcher AvatarSwitcher
	{
		get
		{
			return mSwitcher;
		}
	}

	public DressAvatarManager()
	{
	}

	public void CleanUp()
	{
		mSlotKeys.Clear();
		mSlotOIDs.Clear();
		mSlotsLoaded = false;
		mCurrentAttire = null;
		originalAvatar = 0;
		mSwitcher = new Switcher();
	}

	/// <summary>
	/// Raises "AvatarSlotsEvent" once the slot ids are known; they are fetched only the first time
	/// or when dirty.
	/// </summary>
	public void LoadSlotIds(bool isDirty)
	{
		if (mSlotsLoaded && !isDirty)
		{
			NotificationService<bool>.Notify("AvatarSlotsEvent", true);
			return;
		}
		UserServiceCall(GSFUserMessageTypes.GET_SLOTS, new GSFGetSlotsSvc.GSFRequest(), GetSlotsResponseHandler, GetSlotsErrorHandler);
	}

	private void GetSlotsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetSlotsSvc.GSFResponse resp = (GSFGetSlotsSvc.GSFResponse)response.Body;
		mSlotKeys.Clear();
		mSlotOIDs.Clear();
		if (resp.slots != null)
		{
			for (int i = 0; i < resp.slots.Count && i < mSlotOrder.Length; ++i)
			{
				mSlotKeys[resp.slots[i].oid] = mSlotOrder[i];
				mSlotOIDs[mSlotOrder[i]] = resp.slots[i].oid;
			}
		}
		mSlotsLoaded = true;
		NotificationService<bool>.Notify("AvatarSlotsEvent", true);
	}

	private void GetSlotsErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, response, request);
		NotificationService<bool>.Notify("AvatarSlotsEvent", false);
	}

	/// <summary>
	/// Raises "CurrentOutfitItemEvent" with the outfit the active avatar wears.
	/// </summary>
	public void GetCurrentAvatarOutfitItems()
	{
		GSFPlayer player = ClientManager.Instance.player;
		GSFPlayerAvatar avatar = player.activePlayerAvatar;
		if (avatar == null || avatar.playerAvatarOutfitId == null)
		{
			mCurrentAttire = new Outfit();
			mCurrentAttire.Init();
			NotificationService<Outfit>.Notify("CurrentOutfitItemEvent", mCurrentAttire);
			return;
		}
		GetAvatarOutFitItems(avatar.playerAvatarOutfitId, player.oid, CurrentOutfitItemsResponseHandler, CurrentOutfitItemsErrorHandler);
	}

	public void GetAvatarOutFitItems(GSFOID outfitId, GSFOID playerId, GSFSession.CallResponseHandler handler, GSFSession.CallErrorHandler errorHandler)
	{
		UserServiceCall(GSFUserMessageTypes.GET_OUTFIT_ITEMS, new GSFGetOutfitItemsSvc.GSFRequest(outfitId, playerId), handler, errorHandler);
	}

	private void CurrentOutfitItemsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetOutfitItemsSvc.GSFResponse resp = (GSFGetOutfitItemsSvc.GSFResponse)response.Body;
		Outfit outfit = new Outfit();
		outfit.Init();
		if (resp.outfitItems != null)
		{
			foreach (GSFPlayerItem item in resp.outfitItems)
			{
				outfit.SetClothing(item.slotId, item);
			}
		}
		mCurrentAttire = outfit;
		NotificationService<Outfit>.Notify("CurrentOutfitItemEvent", mCurrentAttire);
	}

	private void CurrentOutfitItemsErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, response, request);
		mCurrentAttire = new Outfit();
		mCurrentAttire.Init();
		NotificationService<Outfit>.Notify("CurrentOutfitItemEvent", mCurrentAttire);
	}

	public void DressAvatarItems(List<GSFOID> inventoryIds, GSFOID playerAvatarId, List<GSFOID> slotIds, GSFSession.CallResponseHandler handler, GSFSession.CallErrorHandler errorHandler)
	{
		UserServiceCall(GSFUserMessageTypes.DRESS_AVATAR_ITEMS, new GSFDressAvatarItemsSvc.GSFRequest(inventoryIds, playerAvatarId, slotIds), handler, errorHandler);
	}

	public void UndressAvatar(GSFOID playerAvatarId, List<GSFOID> inventoryIds, GSFSession.CallResponseHandler handler, GSFSession.CallErrorHandler errorHandler)
	{
		UserServiceCall(GSFUserMessageTypes.UNDRESS_AVATAR, new GSFUndressAvatarSvc.GSFRequest(playerAvatarId, inventoryIds), handler, errorHandler);
	}

	/// <summary>
	/// Puts the items of an outfit on the avatar; with overwrite, what the avatar wears in the
	/// outfit's empty slots is taken off first.
	/// </summary>
	public void DressAttire(GameObject avatar, Dictionary<GSFOID, GSFPlayerItem> clothes, bool overwrite)
	{
		DressAttire(avatar, clothes, overwrite, null);
	}

	public void DressAttire(GameObject avatar, Dictionary<GSFOID, GSFPlayerItem> clothes, bool overwrite, GSFOID playerId)
	{
		if (avatar == null || clothes == null)
		{
			return;
		}
		List<GSFPlayerItem> items = new List<GSFPlayerItem>();
		foreach (KeyValuePair<GSFOID, GSFPlayerItem> pair in clothes)
		{
			if (pair.Value != null)
			{
				items.Add(pair.Value);
			}
			else if (overwrite && mSlotKeys.ContainsKey(pair.Key))
			{
				RemoveDressedItem(mSlotKeys[pair.Key], avatar);
			}
		}
		DressAttire(avatar, items, overwrite, playerId);
	}

	public void DressAttire(GameObject avatar, List<GSFPlayerItem> items, bool overwrite)
	{
		DressAttire(avatar, items, overwrite, null);
	}

	public void DressAttire(GameObject avatar, List<GSFPlayerItem> items, bool overwrite, GSFOID playerId)
	{
		foreach (GSFPlayerItem item in items)
		{
			if (item.prefab == null)
			{
				continue;
			}
			DownloadManager.LoadAsset(item.prefab, delegate(string path, object obj, object param) {
				GameObject model = obj as GameObject;
				// The avatar may be gone by the time the model arrives.
				if (model != null && avatar != null)
				{
					DressUpItem(model, avatar);
				}
			}, typeof(GameObject), null, true, false);
		}
	}

	/// <summary>
	/// Takes every worn item off the avatar; the avatar's own base parts stay.
	/// </summary>
	public void UnloadAttire(GameObject avatar, bool destroy)
	{
		if (avatar == null)
		{
			return;
		}
		foreach (AvatarSlot slot in avatar.GetComponentsInChildren<AvatarSlot>(true))
		{
			if (slot.isBase)
			{
				continue;
			}
			slot.transform.parent = null;
			if (destroy)
			{
				GameObject.Destroy(slot.gameObject);
			}
			else
			{
				slot.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Puts an item model on the avatar at its slot's mount point, replacing what was worn in
	/// that slot. The shop preview also says whether this is its new avatar's first item; dressing
	/// is the same either way.
	/// </summary>
	public void DressUpItem(GameObject item, GameObject avatar, bool firstAttachment = false)
	{
		if (item == null || avatar == null)
		{
			return;
		}
		AvatarSlot[] slots = item.GetComponentsInChildren<AvatarSlot>(true);
		AvatarSlot slot = slots.Length > 0 ? slots[0] : null;
		if (slot == null)
		{
			Debugger.LogError("Dress item " + item.name + " has no AvatarSlot");
			return;
		}
		GameObject worn = GetDressItem(slot.category, avatar);
		if (worn != null && worn != slot.gameObject)
		{
			RemoveDressedItem(slot.category, avatar);
		}
		Transform mount = AvatarManager.FindTransformInChildren(avatar.transform, slot.mountPoint.ToString());
		if (mount == null)
		{
			mount = avatar.transform;
		}
		slot.gameObject.SetActive(true);
		slot.transform.parent = mount;
		slot.transform.localPosition = Vector3.zero;
		slot.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// The item the avatar wears in a slot, or null.
	/// </summary>
	public GameObject GetDressItem(ItemType category, GameObject avatar)
	{
		foreach (AvatarSlot slot in avatar.GetComponentsInChildren<AvatarSlot>(true))
		{
			if (!slot.isBase && slot.category == category)
			{
				return slot.gameObject;
			}
		}
		return null;
	}

	public void RemoveDressedItem(ItemType category, GameObject avatar)
	{
		GameObject worn = GetDressItem(category, avatar);
		while (worn != null)
		{
			worn.transform.parent = null;
			GameObject.Destroy(worn);
			worn = GetDressItem(category, avatar);
		}
	}

	/// <summary>
	/// Opens the dressing room on the active avatar: remembers it, loads the player's avatars into
	/// the switcher and calls back once they are there.
	/// </summary>
	public void Setup(SetupCallback callback)
	{
		originalAvatar = AvatarManager.Instance.FindGSFPlayerAvatarIndex(ClientManager.Instance.player.activePlayerAvatar.oid);
		if (originalAvatar < 0)
		{
			originalAvatar = 0;
		}
		mSwitcher.Load(originalAvatar, callback);
	}

	public void Close()
	{
		mSwitcher.OnClose();
	}

	/// <summary>
	/// The player's avatars in the dressing room, one shown at a time; stepping makes the shown
	/// one the active avatar.
	/// </summary>
	public class Switcher
	{
		private List<AvatarAssets> mAvatars	= null;
		private int mCurrentAvatar			= 0;
		private bool mCheering				= false;

		public List<AvatarAssets> Avatars
		{
			get
			{
				return mAvatars;
			}
		}

		public int CurrentAvatar
		{
			get
			{
				return mCurrentAvatar;
			}
		}

		public AvatarAssets currAvatarAssets
		{
			get
			{
				if (mAvatars == null || mCurrentAvatar < 0 || mCurrentAvatar >= mAvatars.Count)
				{
					return null;
				}
				return mAvatars[mCurrentAvatar];
			}
		}

		public void Load(int current, SetupCallback callback)
		{
			mCurrentAvatar = current;
			int last = AvatarManager.Instance.NumPlayerAvatars - 1;
			AvatarManager.Instance.GetAvatarAssetsInRange(delegate(List<AvatarAssets> avatars, object param) {
				mAvatars = avatars;
				if (mCurrentAvatar >= mAvatars.Count)
				{
					mCurrentAvatar = 0;
				}
				ShowCurrent();
				AvatarAssets assets = currAvatarAssets;
				if (assets != null && assets.currentlyWorn != null)
				{
					Instance.CurrentAttire = assets.currentlyWorn;
				}
				callback();
			}, 0, last, null);
		}

		public void OnEnterSwitch()
		{
			mCheering = false;
			ShowCurrent();
		}

		public void AddAvatars(int count)
		{
			if (mAvatars == null || count <= 0)
			{
				return;
			}
			int start = mAvatars.Count;
			AvatarManager.Instance.GetAvatarAssetsInRange(delegate(List<AvatarAssets> avatars, object param) {
				if (mAvatars != null)
				{
					mAvatars.AddRange(avatars);
					ShowCurrent();
				}
			}, start, start + count - 1, null);
		}

		public void StepLeft()
		{
			Step(-1);
		}

		public void StepRight()
		{
			Step(1);
		}

		public void OnCheerFinish()
		{
			mCheering = false;
		}

		/// <summary>
		/// Leaves only the chosen avatar shown and closes the room if it is still open (its close
		/// comes back here once it has let go of its dock).
		/// </summary>
		public void OnClose()
		{
			ShowCurrent();
			mAvatars = null;
			mCheering = false;
			if (USDressingArea.dressingDock != null)
			{
				USDressingArea.DestroyDressingArea();
			}
		}

		private void Step(int direction)
		{
			if (mAvatars == null || mAvatars.Count < 2 || mCheering)
			{
				return;
			}
			mCurrentAvatar = (mCurrentAvatar + direction + mAvatars.Count) % mAvatars.Count;
			ShowCurrent();
			AvatarAssets assets = currAvatarAssets;
			if (assets != null)
			{
				ClientManager.Instance.player.activePlayerAvatar = assets.gsfPlayerAvatar;
				if (assets.currentlyWorn != null)
				{
					Instance.CurrentAttire = assets.currentlyWorn;
				}
				if (assets.avatarGameObj != null && assets.avatarGameObj.GetComponent<AvatarChosenAnim>() == null)
				{
					mCheering = true;
					assets.avatarGameObj.AddComponent<AvatarChosenAnim>();
				}
			}
		}

		private void ShowCurrent()
		{
			if (mAvatars == null)
			{
				return;
			}
			// The cached avatars are kept inactive part by part (AvatarManager.InitAvatarGameObject).
			for (int i = 0; i < mAvatars.Count; ++i)
			{
				if (mAvatars[i] != null && mAvatars[i].avatarGameObj != null)
				{
					mAvatars[i].avatarGameObj.SetActiveRecursively(i == mCurrentAvatar);
				}
			}
		}
	}
}
