/*
 * Drives the NPC store screen through one shared instance. Init finds the HUD and store widgets,
 * hides the store and requests the player's money. Execute then pauses player input and the HUD
 * and adds one-shot listeners for the "Display NPC Store" and "Loaded All Assets" notifications,
 * which show the widget and mark the store open when they arrive. It also starts
 * USNPCStoreDataConectionManager, and item selection, scrolling and caption calls are passed on to
 * that manager. Close, reached from the close button, undoes the pause, has the NPC say a goodbye
 * line and destroys the store widget.
 */
using System.Collections.Generic;
using UnityEngine;

public class USNPCStoreManager : UIScript
{
    public NPCController NPCController;
    
	private UIWidget mNPCStoreWidget = null;
    UIButton mCloseNPCStore = null;
    UIWidget mInputBlockerLowerWidget = null;
	UIWidget mHudWidget = null;
    UIButton mInstantStoreButton = null;
    UIButton mNPCStoreButton = null;
    UITextArea mCategoryText = null;

    /// <summary>
    /// Null until assigned through relationshipLevels. USPopulateMerchandiseGrid reads it to round
    /// an item's lock level down to a relationship level, and Init requests the levels only while
    /// it is still null.
    /// </summary>
    List<GSFNpcRelationshipLevel> mRelationshipLevels = null;
    public List<GSFNpcRelationshipLevel> relationshipLevels
    {
        get { return mRelationshipLevels; }
        set { mRelationshipLevels = value; }
    }

    public Animation animationItem;
    public Animation animationItemCard;
    /// <summary>
    /// Index into itemGameObjects of the card last clicked. ObtainCurrentItemDataInfo reads it, so
    /// it must stay within that list's range.
    /// </summary>
    public int currentItemID = 0;
    /// <summary>
    /// Key into NPCManager's relationship list. Close reads that entry, so this must be set before
    /// the store is closed.
    /// </summary>
    public GSFOID currentNPC = null;
    public List<USNPCStoreDataConectionManager.ItemCard> itemGameObjects;
    public UnityEngine.Color arrowColorHighlighted;
    public UnityEngine.Color arrowColorNormal;
    /// <summary>
    /// Coinz and ePoints balances, cast to int from the money response. Each keeps its old value if
    /// a response lacks that currency.
    /// </summary>
    public int playerNormalMoney;
    public int playerRealMoney;   
    
	/// <summary>
	/// Used both to find the close button in Init and to recognise it by name in
	/// OnMouseClickDelegate, so it must match the layout's widget name.
	/// </summary>
	public string closeNPCStoreButtonName = "GreenDoneBTN";
    bool mFirstLogin = true;

    public string categoryText = string.Empty;
    public string categoryTextMouseover = string.Empty;
	
	GameObject mMgr = null;
	
	/// <summary>
	/// NPCStoreLoaded is set by Init and OnGetMoney and gates Execute's setup. NPCStoreOpen becomes
	/// true only when "Loaded All Assets" arrives and is cleared by Close and CleanUp.
	/// </summary>
	public bool NPCStoreLoaded = false;
	public bool NPCStoreOpen = false;

    Dictionary<string, bool> mButtonsPrevState;
    EventDelegate mTweenEndEvent;
    UnityEngine.Object[] mGo;
    AssetBundle mAb;
    GameObject mTemp;
    Vector3 mSliderPosition;

    /// <summary>
    /// Tooltip texts shared by all instances. USPopulateMerchandiseGrid uses strTItemLocked with %1
    /// replaced by the required level, and uses strTItemNoMoney and strTItemUnlocked unchanged.
    /// </summary>
    public static string strTBuyNoMoney;
    public static string strTBuyLocked;
    public static string strTBuyUnlocked;
    public static string strTItemNoMoney;
    public static string strTItemLocked;
    public static string strTItemUnlocked;
    public static string strTCloseStore;
    public static string strTLeftArrowCannotScroll;
    public static string strTLeftArrowCanScroll;
    public static string strTRightArrowCannotScroll;
    public static string strTRightArrowCanScroll;

    private USNPCStoreManager()
    {
    }

    /// <summary>
    /// Created once at type initialisation; every caller in these files reaches the store through
    /// this instance.
    /// </summary>
    public static readonly USNPCStoreManager Instance = new USNPCStoreManager();

    public UIWidget NPCStoreWidget
    {
        get { return mNPCStoreWidget; }
        set { mNPCStoreWidget = value; }
    }

    public UIButton CloseNPCStore
    {
        get { return mCloseNPCStore; }
        set { mCloseNPCStore = value; }
    }
	
	#region ON_LOAD
    public void Init()
    {
        if (relationshipLevels == null)
        {
            NPCStoreManager.Instance.GetRelationshipLevels();
        }

        mFirstLogin = true;

        // Each lookup runs only while its field is null, so repeated Init calls don't add the
        // scripts twice. Close nulls the store widget and close button, so the next Init finds and
        // wires them again.
        if (mHudWidget == null)
        {
            mHudWidget = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
        }
        if (mInstantStoreButton == null)
        {
            mInstantStoreButton = mHudWidget.FindWidget("ShopBtn", true) as UIButton;
            mInstantStoreButton.AddScript<USPausePlayer>();
        }

        if (mNPCStoreWidget == null)
        {
            mNPCStoreWidget = UIManager.Instance.root.FindWidget("root uiwidget NPCStore_Layout");
        }

        if (mCloseNPCStore == null)
        {
            mCloseNPCStore = (UIButton)mNPCStoreWidget.FindWidget(closeNPCStoreButtonName);
            mCloseNPCStore.AddScript<USEventListener>().onMouseClick = OnMouseClickDelegate;
            mCloseNPCStore.layer = 3;
            mCloseNPCStore.AddScript<USResumePlayer>();
        }

        // The store starts hidden; DisplayNPCStore is what makes it visible.
        mNPCStoreWidget.visible = false;

        // Both arrow colours are half-transparent grey, with the highlighted one twice as bright
        // (0.5 against 0.25 per channel).
        arrowColorNormal = new UnityEngine.Color(0.25f, 0.25f, 0.25f, 0.5f);
        arrowColorHighlighted = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0.5f);
        MiniMapLayoutManager.Instance.ShowHideMiniMap();
        // The balances arrive later through OnGetMoney.
        CurrencySVCS.Instance.GetPlayerMoney(new CallbackDelegate<GetPlayerMoneyResponse>(OnGetMoney));
        NPCStoreLoaded = true;

		NotificationService<bool>.Notify("Init NPC Store", true);
    }

    public void SetCaption()
    {
        USNPCStoreDataConectionManager.Instance.SetCaption();
    }

	
	#endregion ///< END REGION _ON LOAD_ =================================================
	
	#region ON_BUTTONS
    public void BuySelectedItem()
    {
    }

    /// <summary>
    /// Keeps the card index so a later purchase can look it up through ObtainCurrentItemDataInfo,
    /// then shows that card's preview.
    /// </summary>
    public void ClickedCard(int cardId)
    {
        currentItemID = cardId;

        USNPCStoreDataConectionManager.Instance.FillPreviewItemInfo(cardId, true);
    }
	#endregion
	///< END REGION _ON BUTTONS_ ==============================================
	
    #region BROWSE
    public void ScrollLeft()
    {
        USNPCStoreDataConectionManager.Instance.ScrollLeft();
    }

    public void scrollRight()
    {
        USNPCStoreDataConectionManager.Instance.ScrollRight();
    }
    #endregion
	
    private void ToggleControllers(bool pEnable)
    {
        // With pEnable false this pauses the player, freezes the camera and hides names, chat and
        // the mission HUD; true reverses each of these.
        PlayerController.isPaused = !pEnable;

        if (CameraController.Instance != null)
            CameraController.Instance.freeze = !pEnable;

        // Entity names change only while the player-names setting is on; NPC names are switched in
        // either case.
        if (ResolutionManager.Instance.playerNames)
        {
            EntityName.ShowAll = pEnable;
        }
        NPCName.ShowAll = pEnable;

        // HUD icon windows are closed on disable only; enabling does not reopen them.
        if (!pEnable)
        {
            WindowManager.Instance.CloseAll("HUDIconGroup");
        }

        ChatManager.Instance.ShowChat(pEnable);
        HUDManager.Instance.MissionHUDVisibility(pEnable);
        NotificationService<bool>.Notify("ToggleMobQuestHUD", pEnable);
    }
    #region CHECK_MONEY

    protected void OnGetMoney(GetPlayerMoneyResponse response)
    {
        NPCStoreLoaded = true;
        // Scans every currency entry, so a later entry with the same name overwrites an earlier
        // one.
        for (int i = 0; i < response.lstMoneyByCurrency.Count; i++)
        {
            if (response.lstMoneyByCurrency[i].Name == "ePoints")
            {
                playerRealMoney = (int)response.lstMoneyByCurrency[i].Amount;
            }
            else if (response.lstMoneyByCurrency[i].Name == "Coinz")
            {
                playerNormalMoney = (int)response.lstMoneyByCurrency[i].Amount;
            }
        }
    }
    #endregion
    protected void OnNPCStoreError(string path, object param)
    {
    }
    #region ON_MOUSECLICK
    public void OnMouseClickDelegate(UIWidget widget, KeyCode key, Vector2 pos)
    {
        // Only a left click on the close button closes the store; any other widget or key is
        // ignored.
        if (widget.name == closeNPCStoreButtonName &&
            key == KeyCode.Mouse0)
        {
            // The flag is cleared on the controller before the reference is dropped, so
            // NPCController must be set when the close button is clicked.
            NPCController.mShowNPCStoreUIOnly = false;
            NPCController = null;
            UIButton button = widget as UIButton;
            // Clears the button's pressed state before Close destroys the store widget.
            if (button != null) button.SetState(UIButton.State.Pressed, false);	
            Close(false);
        }
    }
    #endregion

    public void Execute()
    {
        if (mFirstLogin)
        {
            mFirstLogin = false;
        }

        // Setup runs only after Init has set NPCStoreLoaded; the data manager's Init at the end
        // runs either way.
        if (NPCStoreLoaded)
        {
            CurrencySVCS.Instance.GetPlayerMoney(new CallbackDelegate<GetPlayerMoneyResponse>(OnGetMoney));

            RadialMenuManager.Instance.SetActive(false);

            TaskGUI.Instance.ToggleNewTaskAlertVisibility(false);
            ToggleControllers(false);

            // Each opening starts with an empty card list, which ObtainCurrentItemDataInfo indexes
            // into.
            itemGameObjects = new List<USNPCStoreDataConectionManager.ItemCard>();
			
			//Loading screen & animation management
			NotificationService<bool>.AddListener("Display NPC Store", DisplayNPCStore);
			// Both listeners remove themselves when they fire, so each Execute registers them for
			// a single notification. They are added before the data manager's Init, so a
			// notification raised synchronously during that call still reaches them.
			NotificationService<bool>.AddListener("Loaded All Assets", LoadedAllAssets);
        }

        USNPCStoreDataConectionManager.Instance.Init();
    }
	
	private void LoadedAllAssets(bool loaded)
	{
		NotificationService<bool>.RemoveListener("Loaded All Assets", LoadedAllAssets);
        NPCStoreOpen = true;
        // Reloads the inventory with the current filter and false as the last argument; Close's
        // refresh passes true.
        InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, InventoryManager.currentFilterCategory, false);
	}
	
	private void DisplayNPCStore(bool display)
	{
		NotificationService<bool>.RemoveListener("Display NPC Store", DisplayNPCStore);

        mNPCStoreWidget.visible = true;
        USNPCStoreDataConectionManager.Instance.SetVisible();

        // HideMiniMapTweenComplete is registered for MiniMapTweenEnd before the hide starts, so
        // that handler can hide the portrait when the event fires.
        if (WindowManager.Instance.MiniMapVisible)
        {
            mTweenEndEvent = new EventDelegate();
            mTweenEndEvent.eventName = "MiniMapTweenEnd";
            mTweenEndEvent.callback = HideMiniMapTweenComplete;
            EventReceiver.RegisterEvent(mTweenEndEvent);
            USUserToggleMinimap.HideMiniMap();
        }

        // USNPCStoreVisual raises this notification with true, which also hides the portrait at
        // once.
        if (display)
        {
            USUserTogglePortrait.HidePortrait();
        }
	}
	#region BUTTONS
    public void DisableButtons() { }

    public void EnableButtons() { }

	#endregion ///< END REGION _BUTTONS_ ================================================
	#region UTIL
    public ItemDataInfo ObtainCurrentItemDataInfo()
    {
        // currentItemID must be a valid index into itemGameObjects, which Execute resets to an
        // empty list.
        USNPCStoreDataConectionManager.ItemCard itemCard = itemGameObjects[currentItemID];
        ItemDataInfo dataInfo = itemCard.cardInfo.GetComponent<ItemDataInfo>();

        return dataInfo;
    }
	#endregion ///< END REGION _UTIL_ =====================================================
	#region CLOSE FUNCTIONS
    /// <summary>
    /// Set by RefreshInventoryOnClose and read by the next Close, which reloads the inventory once
    /// and clears the flag.
    /// </summary>
    private bool mInventoryRefreshRequired;
    public void RefreshInventoryOnClose()
    {
        mInventoryRefreshRequired = true;
    }
    /// <summary>
    /// With HideUIOnly true the store is only hidden: the radial menu, controllers, goodbye emote
    /// and unpause steps are skipped, but the widget is still destroyed.
    /// </summary>
    public void Close(bool HideUIOnly)
    {
        TaskGUI.Instance.ToggleNewTaskAlertVisibility(true);
        
        if (!HideUIOnly)
        {
            RadialMenuManager.Instance.SetActive(true);
            RadialMenuManager.Instance.DeactivateCamera();
        }

        NPCStoreOpen = false;

        NPCManager.Instance.listRelationships[currentNPC].script.CloseNPCStore();

        /* Final Greeting After Engaging with Player(Player closes Shop UI) */
        List<string> goodByeCaption = NPCManager.Instance.listRelationships[currentNPC].script.goodByeCaption;
        // Integer Random.Range excludes its upper bound, so any caption can be picked; the NPC's
        // goodByeCaption list must hold at least one entry.
        string Good_ByeString = goodByeCaption[UnityEngine.Random.Range(0, goodByeCaption.Count)].Clone() as string;

        if (!HideUIOnly)
            NPCManager.Instance.listRelationships[currentNPC].script.PlayChatEmote(Good_ByeString);

		mNPCStoreWidget.visible = false;

        USShopRoot shopRoot = mNPCStoreWidget.GetScript<USShopRoot>();
        if (shopRoot != null)
            shopRoot.Close();

        if (!HideUIOnly)
            ToggleControllers(true);

        HUDManager.Instance.ToggleNPCShopHUD(false, null);
		
        if (!HideUIOnly)
        {
            // Called directly to drop any pending tween-end registration and restore the portrait
            // hidden during opening.
            TweenComplete(null);
            PlayerController.isPaused = false;
			PlayerController.IsUIPaused = false;
            MiniGameManager.Instance.PausedByButton = false;
			MiniGameManager.Instance.UnpauseGame();
        }

        if (mInventoryRefreshRequired)
        {
            mInventoryRefreshRequired = false;
            InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, InventoryManager.currentFilterCategory, true);
        }
        USMerchandiseThumbnail.CleanUp();

        // Destroying the widget ends this opening; the nulls that follow make Init rebuild the
        // references.
        mNPCStoreWidget.DestroySelf();
        NPCStoreWidget = null;
        CloseNPCStore = null;
        NPCStoreOpen = false;
    }
    
    /// <summary>
    /// Unregisters any pending tween-end event and restores the portrait. HideMiniMapTweenComplete
    /// does the same but hides the portrait instead.
    /// </summary>
    public void TweenComplete(object param)
    {
        if (mTweenEndEvent != null)
        {
            EventReceiver.UnregisterEvent(mTweenEndEvent);
        }
        mTweenEndEvent = null;
        USUserTogglePortrait.RestorePortrait();
    }
	
	public void HideMiniMapTweenComplete(object param)
    {
        if (mTweenEndEvent != null)
        {
            EventReceiver.UnregisterEvent(mTweenEndEvent);
        }
        mTweenEndEvent = null;
        USUserTogglePortrait.HidePortrait();
		
    }
    #endregion ///< END REGION _CLOSE FUNCTIONS_ ==========================================
	
    /// <summary>
    /// Tears down the widget without the NPC, HUD or pause handling that Close performs, and leaves
    /// the widget alone if it is already gone.
    /// </summary>
    public void CleanUp()
    {
        if (NPCStoreWidget != null)
        {
            mNPCStoreWidget.DestroySelf();
            NPCStoreWidget = null;
        }
        CloseNPCStore = null;
        NPCStoreOpen = false;
    }
}//END CLASS: USNPCStoreManager

//END
