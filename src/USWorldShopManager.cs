/*
 * Runs the world shop screen from setup to teardown. Init finds the shop layout, category label
 * and close button in the UI tree, wires the close button and leaves the shop hidden. Execute
 * opens it through ShowWorldShop, which enters the store, requests player money, pauses player and
 * camera input, loads inventory and listens for window resizes. Close, reached from a left click
 * on the close button, undoes those steps and then unloads shop assets. The remaining helpers
 * scale carousel category objects on hover, move the slider sprites and build the item position
 * spline.
 */
using System.Collections.Generic;
using UnityEngine;

public class USWorldShopManager : UIScript
{
    /// <summary>
    /// Set true by Init and cleared by the first Execute and by CleanUp.
    /// </summary>
    private bool mFirstLogin = true;

    //--------------------------------------------------------------//
    //                      variables part                          //
    //--------------------------------------------------------------//

    #region variables part

    public string closeWorldShopButtonName = "GreenDoneBTN";
    /// <summary>
    /// Widget names searched for under the shop layout in Init; the close button name is also what
    /// OnMouseClickDelegate compares the clicked widget's name against.
    /// </summary>
    public string categoryTextWidgetName = "Category Text";

    /// <summary>
    /// Cached by Init only while null, and nulled again by CleanUp.
    /// </summary>
    private UIWidget mWorldShopWidget;
    private UIButton mCloseWorldShop;
    private UITextArea mCategoryText;

    /// <summary>
    /// The lasting category label; mouse-over text replaces it on screen for a while, and
    /// ClearCategoryText_MouseOver puts this value back.
    /// </summary>
    public string categoryText = string.Empty;
    public string categoryTextMouseover = string.Empty;

    /// <summary>
    /// Hover enlarges an object and its over/under siblings by 20 percent; normal state restores
    /// unit scale.
    /// </summary>
    private Vector3 mNormalScale = new Vector3(1, 1, 1);
    private Vector3 mOverScale = new Vector3(1.2f, 1.2f, 1.2f);

    #region Fields - WorldShopObjects

    public GameObject carouselCategory;
    public GameObject carouselSubcategory;
    public GameObject carouselItem;
    public GameObject guiCamera;
    public GameObject leftArrowCarousel;
    public GameObject rightArrowCarousel;
    public GameObject sliderCarrousel;
    public GameObject sliderCarrouselDisabled;
    public GameObject sliderCarrouselHighlighted;
    public GameObject sliderCarrouselPressed;
    public GameObject scrollerParent;
    public ScrollerHandler scrollerHandler;
    public GameObject itemCardObjectToInstantiate;
    public GameObject sellCardObject;
    /// <summary>
    /// sliderPositions holds slider x-coordinates indexed by item id; y and z always come from
    /// sliderCarouselInitialPosition.
    /// </summary>
    public Vector3 sliderCarouselInitialPosition;
    public List<float> sliderPositions;

    public Animation animationCategory;
    public Animation animationSubcategory;
    public Animation animationItem;
    public Animation animationItemCard;
    public Animation animationSellCard;

    public CategoryDataInfo[] categoryInfoComponents;
    public SubcategoryDataInfo[] subCategoryInfoComponents;
    public SplineV positionSpline;

    public List<ItemDataInfo> itemInfoComponents;

    /// <summary>
    /// Index into both itemGameObjects and sliderPositions, so it must be valid for both lists.
    /// </summary>
    public int currentItemID = 0;

    public List<GameObject> itemGameObjects;

    #endregion

    public bool itemPreviewSelected = false;
    /// <summary>
    /// Both stay at their last values until OnGetMoney runs after the asynchronous money request
    /// made on each open.
    /// </summary>
    public int playerNormalMoney = 0;
    public int playerRealMoney = 0;

    private GameObject mMgr;

    public bool worldShopLoaded = false;
    public bool worldShopOpen = false;
    /// <summary>
    /// Reset to false on every open and set by StartingSell.
    /// </summary>
    public bool preparingForSale = false;

    /// <summary>
    /// Identifies the downloaded resource that Close asks DownloadManager to unload.
    /// </summary>
    public GSFOID mWorldShopOID = new GSFOID(6);

    private Dictionary<string, bool> mButtonsPrevState;

    /// <summary>
    /// Set by RefreshInventoryOnClose and consumed once by the next Close, which then forces an
    /// inventory refresh.
    /// </summary>
    private bool mInventoryRefreshRequired;

    #endregion variables part


    //--------------------------------------------------------------//
    //                      private methods part                    //
    //--------------------------------------------------------------//

    #region private methods part

    private AssetBundle mAb;
    private GameObject mTemp;
    private Vector3 mSliderPosition;

    /// <summary>
    /// The private constructor leaves this field as the only instance other code can reach.
    /// </summary>
    public static readonly USWorldShopManager Instance = new USWorldShopManager();

    private USWorldShopManager()
    {
    }

    #endregion private methods part

    //--------------------------------------------------------------//
    //                      Public methods part                     //
    //--------------------------------------------------------------//

    #region Public methods part

    public void Init()
    {
        mFirstLogin = true;

        // A missing HUD layout or shop button is skipped without error; otherwise the button gets
        // a USPausePlayer script.
        UIWidget hud = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
        if (hud != null)
        {
            UIButton shopButton = hud.FindWidget("ShopBtn", true) as UIButton;
            if (shopButton != null)
            {
                shopButton.AddScript<USPausePlayer>();
            }
        }

        if (mWorldShopWidget == null) { mWorldShopWidget = UIManager.Instance.root.FindWidget("root uiwidget WorldShop_Layout"); }
        // Expects the WorldShop layout to exist; the cast throws if the named widget is not a
        // UITextArea.
        if (mCategoryText == null) { mCategoryText = (UITextArea)mWorldShopWidget.FindWidget(categoryTextWidgetName); }
        // Wiring happens only when the button is not cached, so calling Init again does not add a
        // second listener or resume script.
        if (mCloseWorldShop == null)
        {
            mCloseWorldShop = (UIButton)mWorldShopWidget.FindWidget(closeWorldShopButtonName);
            mCloseWorldShop.AddScript<USEventListener>().onMouseClick = OnMouseClickDelegate;
            mCloseWorldShop.layer = 3;
            mCloseWorldShop.AddScript<USResumePlayer>();
        }

        USWorldShopDataConectionManager.Instance.Init();

        // Starts hidden; ShowWorldShop makes it visible.
        mWorldShopWidget.visible = false;
        worldShopLoaded = true;

        MiniMapLayoutManager.Instance.ShowHideMiniMap();
    }

    /// <summary>
    /// false pauses the player, freezes the camera, hides NPC names (and entity names when the
    /// playerNames setting is on) and closes the HUD icon windows; true undoes all of this except
    /// reopening those windows. Chat is shown either way.
    /// </summary>
    private void ToggleControllers(bool pEnable)
    {
        PlayerController.isPaused = !pEnable;

        if (CameraController.Instance != null)
        {
            CameraController.Instance.freeze = !pEnable;
        }

        if (ResolutionManager.Instance.playerNames)
        {
            EntityName.ShowAll = pEnable; 
        }
        NPCName.ShowAll = pEnable;
        if (!pEnable)
        {
            WindowManager.Instance.CloseAll("HUDIconGroup");
        }
        ChatManager.Instance.ShowChat(true);
        HUDManager.Instance.MissionHUDVisibility(pEnable);
        NotificationService<bool>.Notify("ToggleMobQuestHUD", pEnable);
    }
    
    /// <summary>
    /// Reads every currency entry: "ePoints" fills real money, "Coinz" fills normal money, any
    /// other name is ignored. If a name repeats, the last entry wins.
    /// </summary>
    protected void OnGetMoney(GetPlayerMoneyResponse response)
    {
        worldShopLoaded = true;

        for (int i=0;i<response.lstMoneyByCurrency.Count;i++)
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
    
    protected void OnWorldShopError(string path, object param)
    {
        return;
    }

    ///
    /// Mouse Click delegate for the World Shop Button
    /// 
    public void OnMouseClickDelegate(UIWidget widget, KeyCode key, Vector2 pos)
    {
        // Reacts only to a left click on the widget named as the close button; other keys and
        // widgets are ignored.
        if (widget.name == closeWorldShopButtonName && key == KeyCode.Mouse0)
        {
            UIButton widgetAsButton = widget as UIButton;
            if (widgetAsButton != null)
            {
                // Resets the pressed look before Close hides the widget.
                widgetAsButton.SetState(UIButton.State.Pressed, false); // unpress the button
            }

            Close();

        }
    }

    public void Execute()
    {
        if (mFirstLogin)
        {
            mFirstLogin = false;
        }

        // Execute always opens the shop, whether or not this is the first login.
        ShowWorldShop(null);
    }

    private void ShowWorldShop(object param)
    {
        ShopManager.Instance.EnterStore();

        /// Dont remove, is filling playerMoney variable
        CurrencySVCS.Instance.GetPlayerMoney(new CallbackDelegate<GetPlayerMoneyResponse>(OnGetMoney));

        mWorldShopWidget.visible = true;

        USShopRoot root = mWorldShopWidget.GetScript<USShopRoot>();
        if (root != null)
        {
            root.Open();
        }

        RadialMenuManager.Instance.SetActive(false);
        TaskGUI.Instance.ToggleNewTaskAlertVisibility(false);

        ToggleControllers(false);
        worldShopOpen = true;
        preparingForSale = false;

        RuleEngineEventManager.Instance.PerformEvent(RuleEngineEventManager.Actions.OpenUI, RuleEngineEventManager.UIElements.WorldShop);
        
        // Loads inventory under the current filter with false; Close passes true when it forces a
        // refresh.
        InventoryManager.Instance.GetInventory(
            USPopulateInventoryGrid.Instance.OnInventoryLoaded,
            InventoryManager.currentFilterCategory,
            false);

        // Added on every open and removed in Close; the direct call sizes the camera right away
        // without waiting for a resize.
        NotificationService<bool>.AddListener("WindowResize", WindowResizeHandler);
        WindowResizeHandler(true); // call explicit to set the camera frame
    }

    /// <summary>
    /// Keys -5 to 5 map to pos[key + 5], so key -5 gives x = 7, key 0 gives x = 0 and key 5 gives x
    /// = -7, all at y = -0.28. Inner points are 1.25 apart and the two outer steps are 2.0. The
    /// loop counter is a float but only takes whole values.
    /// </summary>
    public void BuildSplines()
    {
        Vector3[] pos = new Vector3[11];
        pos[0] = new Vector3(7.0f, -0.28f, 0.0f);
        pos[1] = new Vector3(5.0f, -0.28f, 0.0f);
        pos[2] = new Vector3(3.75f, -0.28f, 0.0f);
        pos[3] = new Vector3(2.5f, -0.28f, 0.0f);
        pos[4] = new Vector3(1.25f, -0.28f, 0.0f);
        pos[5] = new Vector3(-0.0f, -0.28f, 0.0f);
        pos[6] = new Vector3(-1.25f, -0.28f, 0.0f);
        pos[7] = new Vector3(-2.5f, -0.28f, 0.0f);
        pos[8] = new Vector3(-3.75f, -0.28f, 0.0f);
        pos[9] = new Vector3(-5.0f, -0.28f, 0.0f);
        pos[10] = new Vector3(-7.0f, -0.28f, 0.0f);

        positionSpline = new SplineV();
        for (float i = -5; i <= 5; i++)
        {
            positionSpline.AddKey(i, pos[(int)(i) + 5]);
        }
    }

    /// <summary>
    /// Passes true with the shop root (null before Init finds the widget) to
    /// HUDManager.ToggleWorldShopHUD; EnableButtons, which Close calls, passes false and null.
    /// </summary>
    public void DisableButtons()
    {
        USShopRoot root = null;
        if (mWorldShopWidget != null)
        {
            root = mWorldShopWidget.GetScript<USShopRoot>();
        }

        HUDManager.Instance.ToggleWorldShopHUD(true, root);
    }

    public void EnableButtons()
    {
        HUDManager.Instance.ToggleWorldShopHUD(false, null);
    }

    public ItemDataInfo ObtainCurrentItemDataInfo()
    {
        // Expects each item object to have a child named WS_ItemCard carrying an ItemDataInfo.
        GameObject go = itemGameObjects[currentItemID];
        ItemDataInfo itemInfoComponent = go.transform.FindChild("WS_ItemCard").gameObject.GetComponent<ItemDataInfo>();

        return itemInfoComponent;
    }

    public void DisableSubCategories()
    {
        // Hides each subcategory and its Sub_Over sibling and clears its info to id -1, so
        // ActivateSubCategories skips any slot not given a new id in between.
        for (int i = 0; i < subCategoryInfoComponents.Length; i++)
        {
            subCategoryInfoComponents[i].gameObject.GetComponent<Renderer>().enabled = false;

            subCategoryInfoComponents[i].gameObject.SetActiveRecursively(false);
            subCategoryInfoComponents[i].SetSubCategoryInfo(null, -1);

            GetSubCategoryOver(subCategoryInfoComponents[i].gameObject).GetComponent<Renderer>().enabled = false;
        }
    }

    public void ActivateSubCategories()
    {
        for (int i = 0; i < subCategoryInfoComponents.Length; i++)
        {
            // Only slots with a real id become visible again, but the Sub_Over renderer is turned
            // back on for every slot.
            if (subCategoryInfoComponents[i].GetSubCategoryId() != -1)
            {
                subCategoryInfoComponents[i].gameObject.GetComponent<Renderer>().enabled = true;
                subCategoryInfoComponents[i].gameObject.SetActiveRecursively(true);
            }

            GetSubCategoryOver(subCategoryInfoComponents[i].gameObject).GetComponent<Renderer>().enabled = true;
        }
    }

    public GameObject GetCategoryOver(GameObject go)
    {
        // The Over lookups expect the sibling to exist; the Under lookups return null when it is
        // missing.
        return go.transform.parent.transform.Find("Cat_Over").gameObject;
    }

    public GameObject GetCategoryUnder(GameObject go)
    {
        Transform t = go.transform.parent.transform.Find("Cat_Under");
        return t == null ? null : t.gameObject;
    }

    public GameObject GetSubCategoryOver(GameObject go)
    {
        return go.transform.parent.transform.Find("Sub_Over").gameObject;
    }

    public GameObject GetSubCategoryUnder(GameObject go)
    {
        Transform t = go.transform.parent.transform.Find("Sub_Under");
        return t == null ? null : t.gameObject;
    }
    
    public void SetCategoryOverState(GameObject go)
    {
        // Scales the object together with its Cat_Over and Cat_Under siblings, so both siblings
        // must exist.
        go.transform.localScale = mOverScale;

        GetCategoryOver(go).transform.localScale = mOverScale;
        GetCategoryUnder(go).transform.localScale = mOverScale;
    }

    public void SetCategoryNormalState(GameObject go)
    {
        go.transform.localScale = mNormalScale;

        GetCategoryOver(go).transform.localScale = mNormalScale;
        GetCategoryUnder(go).transform.localScale = mNormalScale;
    }

    public void SetSubCategoryOverState(GameObject go)
    {
        go.transform.localScale = mOverScale;

        GetSubCategoryOver(go).transform.localScale = mOverScale;
        GetSubCategoryUnder(go).transform.localScale = mOverScale;
    }

    public void SetSubCategoryNormalState(GameObject go)
    {
        go.transform.localScale = mNormalScale;

        GetSubCategoryOver(go).transform.localScale = mNormalScale;
        GetSubCategoryUnder(go).transform.localScale = mNormalScale;
    }

    public void CheckScrollerLimits(int id)
    {
    }

    public void RefreshSliderPosition()
    {
        // Places all four slider sprites (normal, disabled, highlighted, pressed) at one spot, so
        // whichever is visible lines up. For example, currentItemID 2 takes x from
        // sliderPositions[2].
        mSliderPosition = new Vector3(sliderPositions[currentItemID],
                                        sliderCarouselInitialPosition.y,
                                        sliderCarouselInitialPosition.z);

        sliderCarrousel.transform.position = mSliderPosition;
        sliderCarrouselDisabled.transform.position = mSliderPosition;
        sliderCarrouselHighlighted.transform.position = mSliderPosition;
        sliderCarrouselPressed.transform.position = mSliderPosition;
    }

    public void RefreshSliderPositionById(int ID)
    {
        // Same as RefreshSliderPosition, but for a given id instead of currentItemID.
        mSliderPosition = new Vector3(sliderPositions[ID],
                                        sliderCarouselInitialPosition.y,
                                        sliderCarouselInitialPosition.z);

        sliderCarrousel.transform.position = mSliderPosition;
        sliderCarrouselDisabled.transform.position = mSliderPosition;
        sliderCarrouselHighlighted.transform.position = mSliderPosition;
        sliderCarrouselPressed.transform.position = mSliderPosition;
    }

    public void RefreshSliderPositionByPositionX(float PosX)
    {
        // Takes a raw x value, such as one from dragging, with no lookup in sliderPositions.
        mSliderPosition = new Vector3(PosX,
                                        sliderCarouselInitialPosition.y,
                                        sliderCarouselInitialPosition.z);

        sliderCarrousel.transform.position = mSliderPosition;
        sliderCarrouselDisabled.transform.position = mSliderPosition;
        sliderCarrouselHighlighted.transform.position = mSliderPosition;
        sliderCarrouselPressed.transform.position = mSliderPosition;
    }
    
    public void StartingSell(string notificationType, ItemBase param)
    {
        // param must not be null, since its name is logged before any state check.
        Debug.LogWarning("get item base : " + notificationType + " " + param.name);

        // Does nothing unless the shop visual is taking input or already selling an item.
        if (USWorldShopVisual.currentState == USWorldShopVisual.LoadingState.ExecuteInput ||
            USWorldShopVisual.currentState == USWorldShopVisual.LoadingState.SellingItem)
        {
            if (!preparingForSale)
            {
                preparingForSale = true; // prep flag
            }

            // Forwards the item on the notification channel named by notificationType; an empty
            // type only sets the flag.
            if (!string.IsNullOrEmpty(notificationType))
            {
                NotificationService<ItemBase>.Notify(notificationType, param);
            }
        }
    }
    
    public void RefreshInventoryOnClose()
    {
        mInventoryRefreshRequired = true;
    }

    public void Close()	// when the user hits the DONE BUTTON
    {
        // Each manager is null-checked before use, so Close still runs when some of them are gone.
        if (ShopManager.Instance != null)
        {
            ShopManager.Instance.ResetCachedItems();
            ShopManager.Instance.ExitStore();
        }

        if (TaskGUI.Instance != null)
        {
            TaskGUI.Instance.ToggleNewTaskAlertVisibility(true);
        }

        if (RadialMenuManager.Instance != null)
        {
            RadialMenuManager.Instance.SetActive(true);
        }

        worldShopOpen = false;
        if (mWorldShopWidget != null)
        {
            mWorldShopWidget.visible = false;

            USShopRoot root = mWorldShopWidget.GetScript<USShopRoot>();
            if (root != null)
            {
                root.Close();
            }
        }

        ToggleControllers(true);

        if (USWorldShopDataConectionManager.Instance != null)
        {
            USWorldShopDataConectionManager.Instance.DestroyItemCards();
        }

        // Dropping the spline means BuildSplines must run again before positions are taken from
        // it.
        if (positionSpline != null)
        {
            positionSpline.Clear();
            positionSpline = null;
        }

        EnableButtons();

        if (mInventoryRefreshRequired)
        {
            mInventoryRefreshRequired = false;

            InventoryManager.Instance.GetInventory(
                USPopulateInventoryGrid.Instance.OnInventoryLoaded,
                InventoryManager.currentFilterCategory,
                true); // refresh & get inventory
        }

        NotificationService<bool>.RemoveListener("WindowResize", WindowResizeHandler);
        NotificationService<bool>.Notify("WorldShopClosed", true);

        // Clears cached thumbnails, then redraws the grid empty.
        USMerchandiseThumbnail.CleanUp();
        USPopulateInventoryGrid.Instance.UpdateGrid(0f); // reset the items' thumbnail with empty grid

        // Unloading runs last, after item cards and thumbnails have been released.
        DownloadManager.Instance.ConditionalUnloadResourceByID(mWorldShopOID);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Ignores its argument and copies UIManager's centre frame into the GUI camera's viewport; it
    /// is skipped when there is no camera.
    /// </summary>
    private void WindowResizeHandler(bool param)
    {
        if (guiCamera != null && UIManager.Instance != null)
        {
            guiCamera.GetComponent<Camera>().rect = UIManager.Instance.centerFrameRec;
        }
    }

    public void SetCategoryText(string pText)
    {
        categoryText = pText;
        // Throws if Init has not found the label yet.
        mCategoryText.text = categoryText;
    }

    public void SetCategoryText_MouseOver(string pText)
    {
        mCategoryText.text = pText;
    }

    public void ClearCategoryText_MouseOver()
    {
        mCategoryText.text = categoryText;
    }

    public void CleanUp()
    {
        // The store exit, root close, input restore and widget destruction happen only while the
        // shop widget is showing.
        if (mWorldShopWidget != null && mWorldShopWidget.visible)
        {
            ShopManager.Instance.ExitStore();
            USShopRoot root = mWorldShopWidget.GetScript<USShopRoot>();
            if (root != null)
            {
                root.Close();
            }
            ToggleControllers(true);
            mWorldShopWidget.DestroySelf();
        }

        worldShopOpen = false;

        if (USWorldShopDataConectionManager.Instance != null)
        {
            USWorldShopDataConectionManager.Instance.DestroyItemCards();
        }

        if (positionSpline != null)
        {
            positionSpline.Clear();
            positionSpline = null;
        }

        mFirstLogin = false;

        // Cleared so the next Init looks up fresh widgets and wires the close button again; until
        // then ShowWorldShop has no widget to show.
        mWorldShopWidget = null;
        mCloseWorldShop = null;
        mCategoryText = null;
    }

    #endregion Public methods part
}
