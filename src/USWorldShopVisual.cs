/*
 * Runs the 3D world-shop screen as a state machine kept in the static currentState. OnMouseButton
 * and Update both read that state to decide what a press, a release or a held button means: a
 * slider drag, a carousel drag, a click on a category, subcategory, card or button, or a sell
 * confirmation. Clicks send ShopManager requests and set a waiting state. The response callbacks
 * store the data, fill the views through USWorldShopDataConectionManager, start a transition and
 * move the state on. Card placement lives in each card's SplineRunnerController, where position 0
 * is the centered card and USWorldShopManager.currentItemID names that card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class USWorldShopVisual : MonoBehaviour
{
    /// <summary>
    /// Depth of navigation the shop is at. Execute sets Logo until categories arrive. The response
    /// callbacks move the level to Categories, SubCategories or Item, and that level picks which
    /// transition animation plays next.
    /// </summary>
    public enum LevelState
    {
        LevelStateCategories = 0,
        LevelStateSubCategories = 1,
        LevelStateItem = 2,
        LevelStateLogo = 3,
        LevelStateItemPreview = 4
    }

    /// <summary>
    /// Values of the shared currentState. Update and OnMouseButton both switch on it, so a new
    /// value needs handling in both. ExecuteInput is the idle state that accepts fresh clicks. The
    /// Loading and Buying values wait for a server callback or an animation to finish.
    /// </summary>
    public enum LoadingState
    {
        LoadingServer = 0,
        LoadingCarouselAnimation = 1,
        LoadingUpAndDownAnimation = 2,
        LOADING_ITEM_OUT_ANIMATION = 3,
        ExecuteInput = 4,
        RefreshSlider = 5,
        RefreshCarousel = 6,
        RefreshCarouselById = 7,
        BuyingItem = 8,
        SellingItem = 9,
        SellingNotAvailable = 10,
        WorldShopClose = 11,
        SellingSmokeOut = 12,
        Inactive = 13,
    }

    /// <summary>
    /// Full width of the slider track in world units. ObtainAndSetSliderPositionByMousePosition
    /// clamps x to -1.18..1.18, which spans exactly this length.
    /// </summary>
    private const float mSliderLength = 2.36f;

    private LayerMask mLayerMask = 131072; // Check 17th 
    public List<ShopCategory> categories; // From webservices
    public List<ShopSubCategory> subCategories;
    public List<ShopProductItem> shopProducts;

    /// <summary>
    /// Current navigation level. The response callbacks advance it, and it gates carousel dragging
    /// and the choice of animations.
    /// </summary>
    private LevelState mCurrentLevel;
    /// <summary>
    /// Static, so every instance of this class shares one state.
    /// </summary>
    public static LoadingState currentState;
    /// <summary>
    /// Holds the state to go back to after the sell warning dialog; OnClickMessage restores it.
    /// </summary>
    public static LoadingState previousState;
    public RaycastHit rch;
    private Ray mRay;
    private GameObject mGui3dObjectCollide;
    /// <summary>
    /// Currently highlighted category and subcategory. RefreshState uses their ids as indexes into
    /// categories and subCategories.
    /// </summary>
    private CategoryDataInfo mCurrentCategoryInfo;
    private SubcategoryDataInfo mCurrentSubCategoryInfo;

    /// <summary>
    /// The previous selection, kept so its highlight can be turned off when the selection changes.
    /// ObtainShopProductItems also reads the previous category to choose an animation.
    /// </summary>
    private CategoryDataInfo mPreviousCategoryInfo;
    private SubcategoryDataInfo mPreviousSubCategoryInfo;

    /// <summary>
    /// True while the product list comes from one of the two special categories rather than from a
    /// subcategory. It changes which transitions play when moving in or out of the item level.
    /// </summary>
    private bool mSpecialCategoryActive;

    private Vector3 mCurrentMouseWorldPoint;
    /// <summary>
    /// Spline position of the first card while dragging the slider; each following card is placed
    /// one unit further.
    /// </summary>
    private float mCurrentPosition;
    private float mItemCount;
    /// <summary>
    /// Horizontal mouse movement in pixels, measured for the last frame and for the whole current
    /// carousel drag. On release, a total above 15 pixels counts as a drag instead of a click.
    /// </summary>
    private float mLastFrameDisplacement;
    private float mTotalDisplacement;
    /// <summary>
    /// Item shown on the sell card, set when sell info arrives and sent to ShopManager when the
    /// sell button is clicked.
    /// </summary>
    private ShopProductItem mProductItemToSell;
    /// <summary>
    /// Turned on once the sell warning dialog is dismissed. The SellingNotAvailable state ignores
    /// releases until then.
    /// </summary>
    private bool mButtonUpEnable;
    private WarningMessage mMsg;

    private static Dictionary<string, int> sm;
    /// <summary>
    /// An id of -1 means nothing is selected yet, so the first click on any category or subcategory
    /// counts as a change and sends a request.
    /// </summary>
    private GSFOID mPreviousCategorySelected = new GSFOID(-1);
    private GSFOID mPreviousSubCategorySelected = new GSFOID(-1);
    private float mMousePrevPos = Input.mousePosition.x;
    /// <summary>
    /// Last sampled spline position of the card being centered in the RefreshCarouselById state.
    /// </summary>
    private float mCurrentSplinePosition = -1;

    /// <summary>
    /// Registers for inventory click and drop notifications, which both start a sell, and for mouse
    /// buttons. Incrementing the shared index gives this listener a slot of its own. OnDestroy
    /// undoes all three registrations.
    /// </summary>
    void Start()
    {
        NotificationService<ItemBase>.AddListener("InventoryItemClicked", InventoryClickHandler);
        NotificationService<ItemBase>.AddListener("InventoryItemDropped", InventoryClickHandler);
        Mouse.Instance.AddOnButton(Mouse.mouseLisntenerIndex++, OnMouseButton);
    }

    void OnDestroy()
    {
        NotificationService<ItemBase>.RemoveListener("InventoryItemClicked", InventoryClickHandler);
        NotificationService<ItemBase>.RemoveListener("InventoryItemDropped", InventoryClickHandler);
        Mouse.Instance.RemoveOnButton(OnMouseButton);
    }

    /// <summary>
    /// Opens the shop. It shows the GUI camera and scroller, then blocks input in LoadingServer
    /// until ObtainCategories arrives and plays the category animation.
    /// </summary>
    public void Execute()
    {
        mCurrentLevel = LevelState.LevelStateLogo;
        USWorldShopManager.Instance.guiCamera.SetActiveRecursively(true);
        USWorldShopManager.Instance.scrollerParent.SetActiveRecursively(true);

        currentState = LoadingState.LoadingServer;
        ShopManager.Instance.GetCategories(ObtainCategories);

        mSpecialCategoryActive = false;

        USWorldShopManager.Instance.itemPreviewSelected = false;
    }

    /// <summary>
    /// Handles the left mouse button and returns whether the event was consumed. The first switch
    /// finishes the drags and dialogs that the current state owns. Only if it did not consume the
    /// event, no UI widget is under the mouse and no sale is being prepared, a press can start a
    /// slider or carousel drag and a release acts as a click.
    /// </summary>
    bool OnMouseButton(KeyCode key, Vector2 pos, bool down)
    {
        bool usedMouseButton = false;
        if(key == KeyCode.Mouse0)
        {
            switch(currentState)
            {
                case LoadingState.RefreshSlider:
                    usedMouseButton = true;
                    // The slider snaps on release. While the button is held, Update moves the
                    // cards continuously.
                    if(!down)
                    {
                        ObtainAndSetSliderPositionByMousePosition();
                        RefreshSliderPositionByProximity(mCurrentMouseWorldPoint.x);
                        currentState = LoadingState.ExecuteInput;
                    }
                    break;
                case LoadingState.RefreshCarousel:
                    usedMouseButton = true;
                    if(!down)
                    {
                        // Moves of 15 pixels or less are treated as a click on whatever is under
                        // the pointer, not as a drag.
                        if(Mathf.Abs(mTotalDisplacement) > 15)
                        {
                            // The speed argument is the last frame's pixel movement per second.
                            // DragReleased picks the card to settle on, and the slider is then
                            // moved to match.
                            DragReleased(mLastFrameDisplacement / Time.deltaTime);
                            USWorldShopManager.Instance.RefreshSliderPosition();
                        }
                        else
                        {
                            mRay = USWorldShopManager.Instance.guiCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                            if(Physics.Raycast(mRay, out rch, float.PositiveInfinity, mLayerMask))
                            {
                                mGui3dObjectCollide = rch.collider.gameObject;
                                if(mGui3dObjectCollide != null)
                                {
                                    // In free-play mode, clicking a card, or a direct child of a
                                    // card, that carries a BillboardEvent loads it and parks the
                                    // state in Inactive. RefreshState still runs afterwards.
                                    if(GameSettings.isFreePlayMode)
                                    {
                                        GameObject parentBillboard = null;

                                        if(rch.collider.gameObject.name == "WS_ItemCard")
                                        {
                                            parentBillboard = rch.collider.gameObject;
                                        }
                                        else if(rch.transform.parent != null && rch.transform.parent.gameObject.name == "WS_ItemCard")
                                        {
                                            parentBillboard = rch.transform.parent.gameObject;
                                        }

                                        if(parentBillboard != null)
                                        {
                                            BillboardEvent bE = parentBillboard.GetComponent<BillboardEvent>();
                                            if(bE != null)
                                            {
                                                bE.Load();
                                                currentState = LoadingState.Inactive;
                                            }                                                
                                        }
                                    }

                                    RefreshState(rch.collider.gameObject);
                                }
                            }
                        }

                        // RefreshState may have started a centering move, a purchase or a
                        // billboard. Those states must survive, so only the other outcomes drop
                        // back to ExecuteInput.
                        if(currentState != LoadingState.RefreshCarouselById && currentState != LoadingState.BuyingItem && currentState != LoadingState.Inactive)
                        {
                            currentState = LoadingState.ExecuteInput;
                        }
                    }
                    break;
                case LoadingState.SellingItem:
                    usedMouseButton = true;
                    if(!down)
                    {
                        mRay = USWorldShopManager.Instance.guiCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                        if(Physics.Raycast(mRay, out rch, float.PositiveInfinity, mLayerMask))
                        {
                            mGui3dObjectCollide = rch.collider.gameObject;
                            // A release on the sell button sends the sale and waits for
                            // ItemSellResponse in LoadingServer. A release on an object tagged
                            // LGItemBack leaves the card open. A release on any other object, or
                            // on nothing, closes the card with the smoke-out animation, and Update
                            // finishes that in SellingSmokeOut.
                            if(mGui3dObjectCollide != null && mGui3dObjectCollide.tag == "SellButton")
                            {
                                SoundManager.Instance.PlayMapped("Default:onMouseClick", SoundManager.VolumeSource.Sounds);
                                ShopManager.Instance.SellProductItem(mProductItemToSell, ItemSellResponse);
                                currentState = LoadingState.LoadingServer;
                            }
                            else if(mGui3dObjectCollide.tag != "LGItemBack")
                            {
                                USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimSmokeOut);
                                currentState = LoadingState.SellingSmokeOut;
                            }
                        }
                        else
                        {
                            USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimSmokeOut);
                            currentState = LoadingState.SellingSmokeOut;
                        }
                    }
                    break;
                case LoadingState.SellingNotAvailable:
                    usedMouseButton = true;
                    // The release only closes the card after OnClickMessage has set
                    // mButtonUpEnable.
                    if(!down && mButtonUpEnable)
                    {
                        USWorldShopManager.Instance.sellCardObject.SetActiveRecursively(false);
                        currentState = LoadingState.ExecuteInput;
                    }
                    break;
            }
            if(!usedMouseButton && UIManager.Instance.widgetUnderMouse == null && USWorldShopManager.Instance.preparingForSale == false)
            {
                if(down)
                {
                    mRay = USWorldShopManager.Instance.guiCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                    if(Physics.Raycast(mRay, out rch, float.PositiveInfinity, mLayerMask))
                    {
                        mGui3dObjectCollide = rch.collider.gameObject;
                        // Pressing the slider only starts a drag when there are at least two cards
                        // to scroll between.
                        if(mGui3dObjectCollide != null && mGui3dObjectCollide.tag == "Slider" && USWorldShopManager.Instance.itemGameObjects.Count > 1)
                        {
                            usedMouseButton = true;
                            currentState = LoadingState.RefreshSlider;
                        }
                        else if(rch.collider.transform.parent != null)
                        {
                            usedMouseButton = true;
                            // Any hit whose collider has a parent consumes the press. A carousel
                            // drag starts only on a card, with no preview open and at the item
                            // level; resetting the counters makes displacement measure from this
                            // press.
                            if(rch.collider.transform.parent.gameObject.name == "WS_ItemCard" && !USWorldShopManager.Instance.itemPreviewSelected)
                            {
                                if(mCurrentLevel == LevelState.LevelStateItem)
                                {
                                    mTotalDisplacement  = 0;
                                    mMousePrevPos = Input.mousePosition.x;
                                    currentState = LoadingState.RefreshCarousel;
                                }
                            }
                        }
                    }
                }
                else
                {
                    mRay = USWorldShopManager.Instance.guiCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                    if(Physics.Raycast(mRay, out rch, float.PositiveInfinity, mLayerMask))
                    {
                        mGui3dObjectCollide = rch.collider.gameObject;
                        if(mGui3dObjectCollide != null)
                        {
                            usedMouseButton = true;
                            // A category or subcategory whose Under renderer is already on is
                            // skipped. RefreshState turns that highlight on for the current
                            // selection, so clicking the selected entry again does nothing. Hits
                            // on other objects go straight to RefreshState.
                            GameObject currentCategory = USWorldShopManager.Instance.GetCategoryUnder(mGui3dObjectCollide);
                            if(currentCategory != null)
                            {
                                if(!currentCategory.GetComponent<Renderer>().enabled)
                                {
                                    RefreshState(mGui3dObjectCollide);
                                }
                            }
                            else
                            {
                                currentCategory = USWorldShopManager.Instance.GetSubCategoryUnder(mGui3dObjectCollide);
                                if(currentCategory != null)
                                {
                                    if(!currentCategory.GetComponent<Renderer>().enabled)
                                    {
                                        RefreshState(mGui3dObjectCollide);
                                    }
                                }
                                else
                                {
                                    RefreshState(mGui3dObjectCollide);
                                }
                            }
                        }
                    }
                    else if(USWorldShopManager.Instance.itemPreviewSelected)
                    {
                        // Clicking empty space while a card preview is open plays the zoom-in
                        // animation. RefreshState also plays it before any navigation while the
                        // preview is open.
                        USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
                    }
                }
            }
        }
        return usedMouseButton;
    }

    /// <summary>
    /// Per-frame half of the state machine. The drag states follow the mouse while the button is
    /// held. The waiting states poll for the end of an animation or of a centering move, then hand
    /// control back.
    /// </summary>
    private void Update()
    {
        switch(currentState)
        {
            case LoadingState.Inactive:
                break;
            case LoadingState.RefreshSlider:
                if(Input.GetMouseButton(0))
                {
                    if(USWorldShopManager.Instance.itemPreviewSelected)
                    {
                        USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
                    }
                    ObtainAndSetSliderPositionByMousePosition();
                    RefreshSliderPositionByCurrentPosition(mCurrentMouseWorldPoint.x);
                }
                break;
            case LoadingState.RefreshCarousel:
                if(Input.GetMouseButton(0))
                {
                    // Mouse x is sampled every frame, so the total is the signed sum of the frame
                    // deltas since the press. Example: moves of +10, +12 and -4 pixels give a
                    // total of 18, which is past the click threshold.
                    mLastFrameDisplacement = Input.mousePosition.x - mMousePrevPos;
                    mTotalDisplacement += mLastFrameDisplacement;
                    mMousePrevPos = Input.mousePosition.x;
                    RefreshCarouselPosition(mTotalDisplacement);
                }
                break;
            case LoadingState.ExecuteInput:
                break;
            case LoadingState.RefreshCarouselById:
                // Waits until the card chosen by RefreshCarouselById reaches spline position 0. It
                // then opens the card preview, or in free-play mode loads its billboard if it has
                // one.
                mCurrentSplinePosition = USWorldShopManager.Instance.itemGameObjects[USWorldShopManager.Instance.currentItemID].GetComponent<SplineRunnerController>().Position;
                if(Mathf.Abs(mCurrentSplinePosition) == 0)
                {
                    if(GameSettings.isFreePlayMode)
                    {
                        BillboardEvent bE = USWorldShopManager.Instance.itemGameObjects[USWorldShopManager.Instance.currentItemID].GetComponentInChildren<BillboardEvent>();
                        if(bE != null)
                        {
                            bE.Load();
                            currentState = LoadingState.Inactive;
                            break;
                        }
                    }
                    USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomOut);
                    currentState = LoadingState.ExecuteInput;
                }
                break;
            case LoadingState.LOADING_ITEM_OUT_ANIMATION:
                break;
            case LoadingState.LoadingServer:
                break;
            case LoadingState.LoadingUpAndDownAnimation:

                // Input stays blocked until every shop transition started by the response
                // callbacks has finished.
                if (!USWorldShopAnimationManager.Instance.AnyAnimationIsPlayed())
                {
                    currentState = LoadingState.ExecuteInput;
                }
                break;
            case LoadingState.SellingSmokeOut:
                // After a smoke-out, the sell card stays active until its animation stops, then it
                // is hidden and input resumes.
                if(!USWorldShopManager.Instance.animationSellCard.isPlaying)
                {
                    USWorldShopManager.Instance.sellCardObject.SetActiveRecursively(false);
                    currentState = LoadingState.ExecuteInput;
                }
                break;
        }
    }

    /// <summary>
    /// Hides the sell card in both outcomes. On success it also refreshes the player's money, and
    /// OnGetMoney sets ExecuteInput again when that arrives. On failure it clears pending dialogs
    /// and shows a timed warning with the server's error text.
    /// </summary>
    public void ItemSellResponse(ProductItemTransactionResponse response)
    {
        if(response.transactionOk)
        {
            USWorldShopManager.Instance.sellCardObject.SetActiveRecursively(false);
            CurrencySVCS.Instance.GetPlayerMoney(OnGetMoney);
            currentState = LoadingState.ExecuteInput;
        }
        else
        {
            USWorldShopManager.Instance.sellCardObject.SetActiveRecursively(false);
            MessageDialogManager.Instance.ClearQueue();
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Sell status", response.errorDescription + " Please try again later.");
            currentState = LoadingState.ExecuteInput;
        }
    }

    /// <summary>
    /// Centers the carousel on the clicked card. The card's product item id is used as its index in
    /// itemGameObjects. Each card's Target is its distance from that index, so the clicked card
    /// targets 0. Example: six cards with id 3 get targets -3, -2, -1, 0, 1, 2.
    /// </summary>
    public void RefreshCarouselById(GameObject itemGO)
    {
        int newID = -1;

        newID = itemGO.transform.parent.gameObject.GetComponent<ItemDataInfo>().GetProductItemId();

        for(int i = 0;i < USWorldShopManager.Instance.itemGameObjects.Count;i++)
        {
            USWorldShopManager.Instance.itemGameObjects[i].GetComponent<SplineRunnerController>().Target = i - newID;
        }

        USWorldShopManager.Instance.currentItemID = newID;
        USWorldShopManager.Instance.RefreshSliderPosition();
        USWorldShopManager.Instance.CheckScrollerLimits(USWorldShopManager.Instance.currentItemID);
    }

    /// <summary>
    /// Moves every card along the spline to follow a drag of DragDiff pixels, so a rightward drag
    /// shows earlier cards. Offset in items = DragDiff * 0.65 * (spline length
    /// / 12 - 12) / 1000. Example: spline length 240 gives a factor of 8, so a 100 px drag moves
    /// 100 * 0.65 * 8 / 1000 = 0.52 items.
    /// </summary>
    public void RefreshCarouselPosition(float DragDiff)
    {
        // Nothing can be placed until the spline and the card list exist.
        if(USWorldShopManager.Instance.positionSpline == null || USWorldShopManager.Instance.itemGameObjects == null)
        {
            return;
        }

        List<GameObject> ItemObjects = USWorldShopManager.Instance.itemGameObjects;
        // Position card 0 would take: the drag offset minus the current index. If it is above 0,
        // the drag went past the start, so the cards are pinned with card 0 centered. Example:
        // factor 8, currentItemID 2 and a 500 px drag give 2.6 - 2 = 0.6, so card 0 is pinned at
        // 0.
        float minPos = DragDiff * 0.65f * (USWorldShopManager.Instance.positionSpline.length / 12 - 12) / 1000 - USWorldShopManager.Instance.currentItemID;
        if(minPos > 0)
        {
            for(int i = 0;i < ItemObjects.Count;i++)
            {
                SplineRunnerController tempSpline;
                tempSpline = ItemObjects[i].GetComponent<SplineRunnerController>();
                if(tempSpline != null)
                {
                    tempSpline.Position = i;
                }
            }
            return;
        }
        // Same offset applied to the last card. Below 0 means the drag went past the end, so the
        // last card is pinned at 0 and the others sit at negative positions.
        float maxPos = (ItemObjects.Count - 1) + DragDiff * 0.65f * (USWorldShopManager.Instance.positionSpline.length / 12 - 12) / 1000 - USWorldShopManager.Instance.currentItemID;
        if(maxPos < 0)
        {
            for(int i = 0;i < ItemObjects.Count;i++)
            {
                SplineRunnerController tempSpline;
                tempSpline = ItemObjects[i].GetComponent<SplineRunnerController>();
                if(tempSpline != null)
                {
                    tempSpline.Position = i - (ItemObjects.Count - 1);
                }
            }
            return;
        }

        for(int i = 0;i < USWorldShopManager.Instance.itemGameObjects.Count;i++)
        {
            SplineRunnerController tempSpline;
            tempSpline = ItemObjects[i].GetComponent<SplineRunnerController>();
            if(tempSpline != null)
            {
                tempSpline.Position = (i) + DragDiff * 0.65f * (USWorldShopManager.Instance.positionSpline.length / 12 - 12) / 1000 - USWorldShopManager.Instance.currentItemID;
            }
        }

        // Finds the card closest to position 0 so the slider and the scroller limits follow the
        // drag. The search starts at the card count, which is at least as far from 0 as any card
        // can sit while it is shown. It stays -1 if no card has a SplineRunnerController.
        float minID = ItemObjects.Count;
        int tempID = -1;
        for(int i = 0;i < ItemObjects.Count;i++)
        {
            SplineRunnerController tempSpline;
            tempSpline = ItemObjects[i].GetComponent<SplineRunnerController>();
            if(tempSpline != null && Mathf.Abs(tempSpline.Position) < minID)
            {
                minID = Mathf.Abs(tempSpline.Position);
                tempID = i;
            }
        }
        USWorldShopManager.Instance.RefreshSliderPositionById(tempID);
        USWorldShopManager.Instance.CheckScrollerLimits(tempID);
    }

    /// <summary>
    /// Picks the card to settle on when a drag ends: the card nearest position 0 after the drag.
    /// Every card then gets a Target relative to it, so the carousel glides there.
    /// </summary>
    public void DragReleased(float ReleaseSpeed)
    {
        float minID = USWorldShopManager.Instance.itemGameObjects.Count;
        int currentID = -1;
        for(int i = 0;i < USWorldShopManager.Instance.itemGameObjects.Count;i++)
        {
            if(Mathf.Abs(USWorldShopManager.Instance.itemGameObjects[i].GetComponent<SplineRunnerController>().Position) < minID)
            {
                minID = Mathf.Abs(USWorldShopManager.Instance.itemGameObjects[i].GetComponent<SplineRunnerController>().Position);
                currentID = i;
            }
        }
        // If the drag did not move the nearest card off the current one, it still steps one card
        // in the drag direction, clamped to the list. Example: currentItemID 2 and a +40 px drag
        // move to card 1; at card 0 the step is clamped back to 0.
        if(currentID == USWorldShopManager.Instance.currentItemID)
        {
            if(mTotalDisplacement > 0)
            {
                currentID--;
            }
            else
            {
                currentID++;
            }
            if(currentID < 0)
            {
                currentID = 0;
            }
            else if(currentID >= USWorldShopManager.Instance.itemGameObjects.Count)
            {
                currentID = USWorldShopManager.Instance.itemGameObjects.Count - 1;
            }
        }

        for(int i = 0;i < USWorldShopManager.Instance.itemGameObjects.Count;i++)
        {
            USWorldShopManager.Instance.itemGameObjects[i].GetComponent<SplineRunnerController>().Target = i - currentID;
        }
        USWorldShopManager.Instance.currentItemID = currentID;

        USWorldShopManager.Instance.RefreshSliderPositionById(currentID);
        USWorldShopManager.Instance.CheckScrollerLimits(currentID);
    }

    private void ObtainAndSetSliderPositionByMousePosition()
    {
        // The z passed to ScreenToWorldPoint is the camera's distance from the slider's starting
        // plane, so the point lands on the slider track. Its x is then clamped to the track ends
        // before the slider knob is moved there.
        mCurrentMouseWorldPoint = USWorldShopManager.Instance.guiCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, USWorldShopManager.Instance.guiCamera.transform.position.z - USWorldShopManager.Instance.sliderCarouselInitialPosition.z));
        if(mCurrentMouseWorldPoint.x < -1.18f)
        {
            mCurrentMouseWorldPoint.x = -1.18f;
        }
        else if(mCurrentMouseWorldPoint.x > 1.18)
        {
            mCurrentMouseWorldPoint.x = 1.18f;
        }
        USWorldShopManager.Instance.RefreshSliderPositionByPositionX(mCurrentMouseWorldPoint.x);
    }

    /// <summary>
    /// Maps the slider x straight onto card positions during a drag, with no snapping. Example:
    /// five cards (mItemCount 4) with x at 0 give a first position of -(1.18 * 4 / 2.36) = -2, so
    /// cards sit at -2 to 2 and card 2 is centered. At x = 1.18, card 0 is centered.
    /// </summary>
    private void RefreshSliderPositionByCurrentPosition(float mousePosX)
    {
        mItemCount = USWorldShopManager.Instance.itemGameObjects.Count - 1;
        mCurrentPosition = -((1.18f - mousePosX) * mItemCount / mSliderLength);

        // currentItemID becomes the slider stop nearest the pointer. The search starts at the card
        // count, and the stops lie within the track's 2.36 width.
        float minDistance = USWorldShopManager.Instance.itemGameObjects.Count;
        int id = -1;
        for(int i = 0;i < USWorldShopManager.Instance.sliderPositions.Count;i++)
        {
            if(Mathf.Abs(USWorldShopManager.Instance.sliderPositions[i] - mousePosX) < minDistance)
            {
                minDistance = Mathf.Abs(USWorldShopManager.Instance.sliderPositions[i] - mousePosX);
                id = i;
            }
        }
        USWorldShopManager.Instance.currentItemID = id;
        for(int i = 0;i < USWorldShopManager.Instance.itemGameObjects.Count;i++)
        {
            USWorldShopManager.Instance.itemGameObjects[i].GetComponent<SplineRunnerController>().Position = mCurrentPosition;
            mCurrentPosition ++;
        }
        USWorldShopManager.Instance.CheckScrollerLimits(USWorldShopManager.Instance.currentItemID);
    }

    /// <summary>
    /// Snaps to the slider stop nearest the release point. Setting Target rather than Position lets
    /// the cards glide there. The loop runs over sliderPositions and indexes itemGameObjects with
    /// the same index, so both lists are expected to hold one entry per card.
    /// </summary>
    private void RefreshSliderPositionByProximity(float mousePosX)
    {
        float minDistance = 10000;
        int id = -1;
        for(int i = 0;i < USWorldShopManager.Instance.sliderPositions.Count;i++)
        {
            if(Mathf.Abs(USWorldShopManager.Instance.sliderPositions[i] - mousePosX) < minDistance)
            {
                minDistance = Mathf.Abs(USWorldShopManager.Instance.sliderPositions[i] - mousePosX);
                id = i;
            }
        }

        for(int i = 0;i < USWorldShopManager.Instance.sliderPositions.Count;i++)
        {
            USWorldShopManager.Instance.itemGameObjects[i].GetComponent<SplineRunnerController>().Target = i - id;
        }
        USWorldShopManager.Instance.currentItemID = id;
        USWorldShopManager.Instance.CheckScrollerLimits(id);
    }

    /// <summary>
    /// Forgets the selected category and subcategory and resets both ids to -1, so the next Execute
    /// starts with nothing selected. The WorldShopClose state has no case in Update or
    /// OnMouseButton, so the shop stays passive until Execute runs again.
    /// </summary>
    public void Close()
    {
        mCurrentCategoryInfo = null;
        mCurrentSubCategoryInfo = null;

        mPreviousCategoryInfo = null;
        mPreviousSubCategoryInfo = null;

        mPreviousCategorySelected = new GSFOID(-1);
        mPreviousSubCategorySelected = new GSFOID(-1);

        currentState = LoadingState.WorldShopClose;
        USWorldShopManager.Instance.sellCardObject.SetActiveRecursively(false);
        USWorldShopManager.Instance.guiCamera.SetActiveRecursively(false);
        USWorldShopManager.Instance.carouselCategory.SetActiveRecursively(false);
        USWorldShopManager.Instance.carouselSubcategory.SetActiveRecursively(false);
        USWorldShopManager.Instance.carouselItem.SetActiveRecursively(false);
        USWorldShopManager.Instance.leftArrowCarousel.SetActiveRecursively(false);
        USWorldShopManager.Instance.rightArrowCarousel.SetActiveRecursively(false);
        USWorldShopManager.Instance.sliderCarrousel.SetActiveRecursively(false);
        USWorldShopManager.Instance.scrollerParent.SetActiveRecursively(false);
    }

    private void RefreshState(GameObject currentGO)
    {
        // While the free-play billboard UI is visible, clicks on the shop are ignored.
        if(GameSettings.isFreePlayMode && BillboardAdvertizingUIManager.Instance.visible)
        {
            return;
        }
        switch(currentGO.tag)
        {
            case "LeftArrow":
                // Each button case plays the zoom-in animation first if a preview is open.
                if(USWorldShopManager.Instance.itemPreviewSelected)
                {
                    USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
                }
                // The arrows move by one card only when not already at the end. Example:
                // currentItemID 2 and LeftArrow give targets i - 1, so card 1 moves to 0 and the
                // id becomes 1.
                if(USWorldShopManager.Instance.currentItemID > 0)
                {
                    for(int i = 0;i < USWorldShopManager.Instance.itemGameObjects.Count;i++)
                    {
                        USWorldShopManager.Instance.itemGameObjects[i].GetComponent<SplineRunnerController>().Target = i + 1 - USWorldShopManager.Instance.currentItemID;
                    }
                    USWorldShopManager.Instance.currentItemID--;
                    USWorldShopManager.Instance.RefreshSliderPosition();
                    USWorldShopManager.Instance.CheckScrollerLimits(USWorldShopManager.Instance.currentItemID);
                }
                break;
            case "RightArrow":
                if(USWorldShopManager.Instance.itemPreviewSelected)
                {
                    USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
                }
                if(USWorldShopManager.Instance.currentItemID < USWorldShopManager.Instance.itemGameObjects.Count - 1)
                {
                    for(int i = 0;i < USWorldShopManager.Instance.itemGameObjects.Count;i++)
                    {
                        USWorldShopManager.Instance.itemGameObjects[i].GetComponent<SplineRunnerController>().Target = i - 1 - USWorldShopManager.Instance.currentItemID;
                    }

                    USWorldShopManager.Instance.currentItemID++;
                    USWorldShopManager.Instance.RefreshSliderPosition();
                    USWorldShopManager.Instance.CheckScrollerLimits(USWorldShopManager.Instance.currentItemID);
                }
                break;
            case "Category": // The category GO have a GO child to manage the collider
                if(currentGO.GetComponent<Renderer>().enabled)
                {
                    if(USWorldShopManager.Instance.itemPreviewSelected)
                    {
                        USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
                    }

                    // The previous highlight is switched off only when a different category was
                    // clicked. Re-clicking the same one forgets the previous category and clears
                    // the remembered subcategory.
                    mPreviousCategoryInfo = mCurrentCategoryInfo;

                    mCurrentCategoryInfo = currentGO.GetComponent<CategoryDataInfo>();

                    if(mPreviousCategoryInfo != null && mPreviousCategoryInfo.GetCategoryId() != mCurrentCategoryInfo.GetCategoryId())
                    {
                        USWorldShopManager.Instance.GetCategoryOver(mPreviousCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
                        USWorldShopManager.Instance.GetCategoryUnder(mPreviousCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
                    }
                    else
                    {
                        mPreviousCategoryInfo = null;
                        mPreviousSubCategorySelected = new GSFOID(-1);
                    }

                    if(!USWorldShopManager.Instance.GetCategoryOver(mCurrentCategoryInfo.gameObject).GetComponent<Renderer>().enabled)
                    {
                        USWorldShopManager.Instance.GetCategoryOver(mCurrentCategoryInfo.gameObject).GetComponent<Renderer>().enabled = true;
                        USWorldShopManager.Instance.GetCategoryUnder(mCurrentCategoryInfo.gameObject).GetComponent<Renderer>().enabled = true;
                    }

                    // Leaving for a category always drops the subcategory highlight.
                    if(mCurrentSubCategoryInfo != null)
                    {
                        USWorldShopManager.Instance.GetSubCategoryOver(mCurrentSubCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
                        USWorldShopManager.Instance.GetSubCategoryUnder(mCurrentSubCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
                    }

                    // A request goes out when the category changed, or when the same normal
                    // category is clicked again at the item level (IsTheSameCategory). The second
                    // case brings the shop back from the item carousel to that category's
                    // subcategories.
                    if(mPreviousCategorySelected != categories[mCurrentCategoryInfo.GetCategoryId()].CategoryId || IsTheSameCategory())
                    {
                        currentState = LoadingState.LoadingServer;

                        // The click sound depends on how deep the shop is already open:
                        // subcategory carousel shown with cards, subcategory carousel shown
                        // without cards, or nothing below the categories yet.
                        if(USWorldShopManager.Instance.carouselSubcategory.active)
                        {
                            if(USWorldShopManager.Instance.itemGameObjects.Count > 0)
                            {
                                SoundManager.Instance.PlayMapped("WorldShopFirstMenuAlreadyOpened:onMouseClick", SoundManager.VolumeSource.Sounds);
                            }
                            else
                            {
                                SoundManager.Instance.PlayMapped("WorldShopSubmenuAlreadyOpened:onMouseClick", SoundManager.VolumeSource.Sounds);
                            }
                        }
                        else
                        {
                            SoundManager.Instance.PlayMapped("WorldShopFirstMenu:onMouseClick", SoundManager.VolumeSource.Sounds);
                        }


                        mPreviousSubCategorySelected = new GSFOID(-1);

                        // The two special categories skip the subcategory level and load products
                        // directly. ObtainShopProductItems then uses mSpecialCategoryActive to
                        // pick matching animations.
                        if(categories[mCurrentCategoryInfo.GetCategoryId()].CategoryId.ToLong() == 1005) // New items
                        {
                            mSpecialCategoryActive = true;
                            ShopManager.Instance.GetNewProductItems(null, ShopEnums.ItemSorting.None, ObtainShopProductItems);
                        }
                        else if(categories[mCurrentCategoryInfo.GetCategoryId()].CategoryId.ToLong() == 1006) // Sale items
                        {
                            mSpecialCategoryActive = true;
                            ShopManager.Instance.GetSaleProductItems(null, ShopEnums.ItemSorting.None, ObtainShopProductItems);
                        }
                        else
                        {
                            ShopManager.Instance.GetSubCategories(categories[mCurrentCategoryInfo.GetCategoryId()], ObtainSubCategories);
                        }

                        USWorldShopManager.Instance.SetCategoryText("Select a SubCategory");
                    }
                    // The selected id is stored as the server category id, while the list index
                    // comes from CategoryDataInfo.
                    mPreviousCategorySelected = categories[mCurrentCategoryInfo.GetCategoryId()].CategoryId;
                }
                break;
            case "SubCategory": // The category GO have a GO child to manage the collider

                if(currentGO.GetComponent<Renderer>().enabled)
                {
                    if(USWorldShopManager.Instance.itemPreviewSelected)
                    {
                        USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
                    }

                    mPreviousSubCategoryInfo = mCurrentSubCategoryInfo;

                    mCurrentSubCategoryInfo = currentGO.GetComponent<SubcategoryDataInfo>();

                    // Unlike categories, the new subcategory's highlight is switched on
                    // unconditionally. Re-clicking the selected subcategory sends no request.
                    if(mPreviousSubCategoryInfo != null && mPreviousSubCategoryInfo.GetSubCategoryId() != mCurrentSubCategoryInfo.GetSubCategoryId())
                    {
                        USWorldShopManager.Instance.GetSubCategoryOver(mPreviousSubCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
                        USWorldShopManager.Instance.GetSubCategoryUnder(mPreviousSubCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
                    }

                    USWorldShopManager.Instance.GetSubCategoryOver(mCurrentSubCategoryInfo.gameObject).GetComponent<Renderer>().enabled = true;
                    USWorldShopManager.Instance.GetSubCategoryUnder(mCurrentSubCategoryInfo.gameObject).GetComponent<Renderer>().enabled = true;

                    if(mPreviousSubCategorySelected != subCategories[mCurrentSubCategoryInfo.GetSubCategoryId()].SubCategoryId)
                    {
                        if(USWorldShopManager.Instance.itemGameObjects.Count > 0)
                        {
                            SoundManager.Instance.PlayMapped("WorldShopSubmenuAlreadyOpened:onMouseClick", SoundManager.VolumeSource.Sounds);
                        }
                        else
                        {
                            SoundManager.Instance.PlayMapped("WorldShopSubmenu:onMouseClick", SoundManager.VolumeSource.Sounds);
                        }

                        currentState = LoadingState.LoadingServer;
                        ShopManager.Instance.GetProductItems(null, ShopEnums.ItemSorting.ByLockLevel, subCategories[mCurrentSubCategoryInfo.GetSubCategoryId()], ObtainShopProductItems);
                        USWorldShopManager.Instance.SetCategoryText("Select an Item");
                    }
                    mPreviousSubCategorySelected = subCategories[mCurrentSubCategoryInfo.GetSubCategoryId()].SubCategoryId;
                }
                break;
            case "SMItemBack":
            case "SMEItemBack":
                // The grandparent of the clicked back face is the card itself. Clicking the back
                // of the centered card with no preview open zooms it into the preview, except in
                // Inactive. Any other card is centered first, and Update opens its preview once it
                // reaches position 0.
                if(!USWorldShopManager.Instance.itemPreviewSelected && currentGO.transform.parent.gameObject.transform.parent.gameObject == USWorldShopManager.Instance.itemGameObjects[USWorldShopManager.Instance.currentItemID])
                {
                    if(currentState != LoadingState.Inactive)
                    {
                        USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomOut);
                    }
                }
                else
                {
                    if(USWorldShopManager.Instance.itemPreviewSelected)
                    {
                        USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
                    }
                    RefreshCarouselById(currentGO);
                    currentState = LoadingState.RefreshCarouselById;
                }
                break;
            case "BuyPoints":
            case "BuyButton":
                // Locked items cannot be bought. A purchase waits in BuyingItem until
                // ObtainProductItemResponse arrives, and the preview is closed at the same time.
                if(!USWorldShopManager.Instance.ObtainCurrentItemDataInfo().GetProductItemInfo().IsLocked)
                {
                    SoundManager.Instance.PlayMapped("Default:onMouseClick", SoundManager.VolumeSource.Sounds);
                    currentState = LoadingState.BuyingItem;
                    ShopManager.Instance.BuyProductItem(USWorldShopManager.Instance.ObtainCurrentItemDataInfo().GetProductItemInfo(), ObtainProductItemResponse);
                    USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
                }
                break;
            case "CloseButton":
                if(USWorldShopManager.Instance.itemPreviewSelected)
                {
                    USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clicking and dropping an inventory item both ask the shop what that item would sell for. The
    /// answer arrives in ObtainSellingItemInfo.
    /// </summary>
    private void InventoryClickHandler(ItemBase param)
    {
        if(USWorldShopManager.Instance.itemPreviewSelected)
        {
            USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCardZoomIn);
        }
        ShopManager.Instance.GetSellingItemInfo(param, param.playerItem.item, ObtainSellingItemInfo);
    }

    private void ObtainSellingItemInfo(ProductItemInfoResponse response)
    {
        mProductItemToSell = null;

        // With no sell info, the item cannot be sold. The current state is saved and input is
        // blocked in Inactive until the warning dialog's OK or close button calls OnClickMessage.
        if(response.productItemInfo == null)
        {
            previousState = currentState;
            currentState = LoadingState.Inactive;
            mMsg = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, " ", Localization.Instance.Get("LOC_Sell_Warning")) as WarningMessage;
            mMsg.SetOnOKCallback(OnClickMessage);
            mMsg.SetOnCloseCallback(OnClickMessage);
        }
        else
        {
            mProductItemToSell = response.productItemInfo;
            USWorldShopManager.Instance.sellCardObject.SetActiveRecursively(true);
            USWorldShopDataConectionManager.Instance.FillSellCardInfo(response.productItemInfo);
            USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimSmokeIn);
            currentState = LoadingState.SellingItem;
        }
        // Cleared in both outcomes, so OnMouseButton accepts clicks again once the reply has
        // arrived.
        USWorldShopManager.Instance.preparingForSale = false;
    }

    private void OnClickMessage()
    {
        mButtonUpEnable = true;
        currentState = previousState;
    }

    /// <summary>
    /// On a successful purchase, the state stays BuyingItem until OnGetMoney has refreshed the
    /// balances and set ExecuteInput.
    /// </summary>
    private void ObtainProductItemResponse(ProductItemTransactionResponse response)
    {
        if(response.transactionOk)
        {
            CurrencySVCS.Instance.GetPlayerMoney(OnGetMoney);
        }
        else
        {
            MessageDialogManager.Instance.ClearQueue();
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Purchase status", response.errorDescription + " Please try again later.");

            currentState = LoadingState.ExecuteInput;
        }
    }

    /// <summary>
    /// Copies the two currency balances the shop displays, matched by name; any other currency is
    /// ignored. The amounts are cast to int, which drops any fractional part. Item cards are
    /// refreshed only at the item level, where prices and affordability are on screen.
    /// </summary>
    protected void OnGetMoney(GetPlayerMoneyResponse response)
    {
        for(int i = 0;i < response.lstMoneyByCurrency.Count;i++)
        {
            if(response.lstMoneyByCurrency[i].Name == "ePoints") // Name
            {
                USWorldShopManager.Instance.playerRealMoney = (int)response.lstMoneyByCurrency[i].Amount;
            }
            else if(response.lstMoneyByCurrency[i].Name == "Coinz") // Name
            {
                USWorldShopManager.Instance.playerNormalMoney = (int)response.lstMoneyByCurrency[i].Amount;
            }
        }
        if(mCurrentLevel == USWorldShopVisual.LevelState.LevelStateItem)
        {
            USWorldShopDataConectionManager.Instance.RefreshItemInfo();
        }
        currentState = LoadingState.ExecuteInput;
    }
    //==============================================================
    private void ObtainCategories(GetCategoriesResponse response)
    {
        categories = response.categories;

        USWorldShopDataConectionManager.Instance.FillCategortInfo(categories);

        mCurrentLevel = LevelState.LevelStateCategories;
        currentState = LoadingState.LoadingUpAndDownAnimation;
        USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCategoryIn);
    }

    /// <summary>
    /// Subcategories can arrive from the category level, shown with the subcategory animation, or
    /// from the item level. At the item level, the product carousel is taken down first: with the
    /// special-to-normal animation after a special category, or otherwise with the normal out
    /// animation. Either way the level becomes SubCategories.
    /// </summary>
    private void ObtainSubCategories(GetSubCategoriesResponse response)
    {
        subCategories = response.subCategories;
        USWorldShopDataConectionManager.Instance.FillSubCategoryInfo(subCategories);

        if(mCurrentLevel == LevelState.LevelStateCategories)
        {
            USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimSubcategoryIn);
            currentState = LoadingState.LoadingUpAndDownAnimation;
        }
        else if(mCurrentLevel == LevelState.LevelStateItem)
        {
            if(mSpecialCategoryActive)
            {
                mSpecialCategoryActive = false;
                USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimNewAndSaleOutToNormalCategory);
            }
            else
            {
                // A temporary GameObject hosts a DelayedCallback timed to the item-out clip's
                // length. OnLoadingItemOutAnimComplete then destroys the old cards, restores input
                // and destroys that host object.
                AnimationClip animClip = USWorldShopManager.Instance.animationItem.GetClip("WS_Items_Dn0");
                GameObject go = new GameObject("Callback for AnimCarouselNormalOut");
                DelayedCallback delayCallback = go.AddComponent<DelayedCallback>();
                delayCallback.Set(OnLoadingItemOutAnimComplete, go, animClip.length);
                USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCarouselNormalOut);
                delayCallback.StartClock();
            }
            // Update has no exit from this state. It ends when the delayed callback sets
            // ExecuteInput.
            currentState = LoadingState.LOADING_ITEM_OUT_ANIMATION;

        }
        else
        {
            currentState = LoadingState.ExecuteInput;
        }

        mCurrentLevel = LevelState.LevelStateSubCategories;
    }

    /// <summary>
    /// param is the temporary host GameObject created in ObtainSubCategories. It is destroyed here
    /// so one is not left behind for each transition.
    /// </summary>
    private void OnLoadingItemOutAnimComplete(object param)
    {
        currentState = LoadingState.ExecuteInput;
        USWorldShopDataConectionManager.Instance.DestroyItemCards();

        GameObject go  = param as GameObject;
        
        if(go != null)
        {
            Destroy(go);
        }
    }

    /// <summary>
    /// Stores the product list and builds its cards. An empty or null list only restores input and
    /// keeps the current level. Otherwise, an animation is chosen from the level being left, and
    /// the level becomes Item.
    /// </summary>
    private void ObtainShopProductItems(GetProductItemsResponse response)
    {
        shopProducts = response.shopProducts;
        USWorldShopDataConectionManager.Instance.FillItemInfo(shopProducts);

        if(shopProducts != null && shopProducts.Count > 0)
        {
            // With more than seven cards, the carousel is reset to card 0. The fake drag of 1000
            // px per card makes card 0's position positive for any positive spline factor, so
            // RefreshCarouselPosition pins card 0 at the center. Example: ten cards and factor 8
            // give 10000 * 0.65 * 8 / 1000 = 52.
            if(shopProducts.Count > 7)
            {
                USWorldShopManager.Instance.currentItemID = 0;
                mTotalDisplacement += 1000;
                mMousePrevPos = Input.mousePosition.x - 1000;
                RefreshCarouselPosition(1000 * shopProducts.Count);
                USWorldShopManager.Instance.RefreshSliderPositionById(0);
            }

            // Animations
            if(mCurrentLevel == LevelState.LevelStateCategories && mSpecialCategoryActive)
            {
                USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimNewAndSaleInFromCategory);
                currentState = LoadingState.LoadingUpAndDownAnimation;
            }
            else if(mCurrentLevel == LevelState.LevelStateSubCategories)
            {
                if(mSpecialCategoryActive)
                {
                    USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimNewAndSaleInFromSubcategory);
                }
                else
                {
                    USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimCarouselNormalIn);
                }

                currentState = LoadingState.LoadingUpAndDownAnimation;
            }
            else if(mSpecialCategoryActive && categories[mPreviousCategoryInfo.GetCategoryId()].CategoryId.ToLong() != 1006 && categories[mPreviousCategoryInfo.GetCategoryId()].CategoryId.ToLong() != 1005)
            {
                USWorldShopAnimationManager.Instance.PlayAnimationLevel(USWorldShopAnimationManager.AnimationLevel.AnimItemsOutToNewAndSale);
                currentState = LoadingState.LoadingUpAndDownAnimation;
            }
            else
            {
                currentState = LoadingState.ExecuteInput;
            }

            mCurrentLevel = LevelState.LevelStateItem;
            USWorldShopManager.Instance.CheckScrollerLimits(USWorldShopManager.Instance.currentItemID);
        }
        else
        {
            currentState = LoadingState.ExecuteInput;
        }
    }

    /// <summary>
    /// True only when the category just clicked is the one already selected, is not one of the two
    /// special categories, and the shop is showing its item cards. This is the case where
    /// re-clicking reloads the subcategories.
    /// </summary>
    bool IsTheSameCategory()
    {
        if(mPreviousCategorySelected == categories[mCurrentCategoryInfo.GetCategoryId()].CategoryId && categories[mCurrentCategoryInfo.GetCategoryId()].CategoryId.ToLong() != 1005 && categories[mCurrentCategoryInfo.GetCategoryId()].CategoryId.ToLong() != 1006 && mCurrentLevel == LevelState.LevelStateItem)
        {
            return true;
        }
        return false;
    }
}
