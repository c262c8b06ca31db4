/*
 * Runs the world shop screen: it loads categories, subcategories and products from ShopManager
 * into fixed placeholder widgets, pages the products through a grid, and shows the chosen product
 * as a 3D preview rendered off screen into a texture. Opening starts a callback chain: Open
 * fetches categories, OnLoadCategories picks a default category, OnLoadSubcategories picks a
 * centred default subcategory, and OnLoadMerchandices fills the grid and selects the first
 * thumbnail. A shared lock flag stops a new category or subcategory request while one is still
 * waiting for its reply. PreviewMerchandise downloads the model and DownloadedModel3D builds the
 * camera, light, background and item under one lazily created root, or dresses a mannequin copy of
 * the player for clothing and consumables. Purchases branch on currency and product type, and
 * Close tears the preview and widget state down again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object=UnityEngine.Object;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;
using static UnityEngine.Object;

public class USShopRoot : USMenuScreen
{
    /// <summary>
    /// When the limit is on, RotatePreviewObject keeps the summed yaw of a non-avatar preview
    /// between minus and plus this value, so the item can turn through 100 degrees in all.
    /// </summary>
    const float mHalfRange = 50f; // angle left and right
    /// <summary>
    /// Backing field for the page number, where 1 is the first page; write through the property
    /// instead so the page label and buttons are refreshed.
    /// </summary>
    int _mCurrentMerchandisePage = 1;
    /// <summary>
    /// Products from the last product response, kept so RefreshGrid can recount pages after the
    /// grid is resized; Close clears it.
    /// </summary>
    List<ShopProductItem> mCurrentMerchandises;
    GameObject mPreviewObj = null;
    GameObject mPreviewCamera = null;
    GameObject mPreviewLighting = null;
    /// <summary>
    /// Mannequin copy of the player used to try on clothing and consumables; when it is set,
    /// RotatePreviewObject turns it instead of mPreviewObj and applies no limit.
    /// </summary>
    GameObject mAvatar = null;
    GameObject _mMerchPreview = null;
    /// <summary>
    /// Lazily creates the preview root at (0, -1000, 0) on first use; camera, light, mannequin and
    /// item are parented under it so Close can destroy them all with one call.
    /// </summary>
    GameObject mMerchPreview
    {
        get
        {
            if(_mMerchPreview == null)
			{
				_mMerchPreview = new GameObject("Merchandise Preview Root");
				_mMerchPreview.transform.position = new Vector3(0f, -1000f, 0f);
			}
            return _mMerchPreview;
        }
    }
    GameObject mPreviewBackground = null;
    /// <summary>
    /// Page count from a ceiling division of the product count by the grid capacity; 0 when the
    /// grid reports no capacity.
    /// </summary>
    int mTotalMerchandisePage = 0;
    /// <summary>
    /// True while a subcategory or product request is waiting; set by SetChosenCategory and
    /// SetChosenSubcategory, cleared by OnLoadSubcategories, by a null product response and by
    /// OnClose.
    /// </summary>
    bool mSubCategorySwitchLocked = false;
    /// <summary>
    /// Product last passed to PreviewMerchandise; the buy methods read it without a null check, so
    /// a product must be previewed before buying.
    /// </summary>
    protected ShopProductItem mChosenMerchandise = null;
    /// <summary>
    /// Category widgets keyed by the name they were registered under; OnLoadCategories matches
    /// response category names against these keys.
    /// </summary>
    Dictionary<string, UIWidget> mCategoryPlaceholders = new Dictionary<string, UIWidget>();
    /// <summary>
    /// Subcategory widgets in FilterSub number order, as found by OnPostInit; OnLoadSubcategories
    /// fills them from the middle outward using this order.
    /// </summary>
    List<UIWidget> mSubcategoryPlaceholders = new List<UIWidget>();

    ShopCategory mChosenCategory = null;
    ShopSubCategory mChosenSubcategory = null;

    /// <summary>
    /// Read from the layout data; OnLoadCategories selects this category first when a placeholder
    /// is registered under the same name.
    /// </summary>
    string mDefaultCategoryName;
    string mEstoreCurrenyFace;
    string mCoinsCurrenyFace;
    string mThumbnailUnselectedFace;
    string mThumbnailSelectedFace;
    string mCoinsBuyPrefix;
    string mEstoreUnselectedFace;
    string mEstoreSelectedFace;
    string mEstoreBuyPrefix;

    /// <summary>
    /// Every assignment, including the ++ and -- forms used by the page buttons, runs
    /// UpatePageIndicator.
    /// </summary>
    private int mCurrentMerchandisePage
    {
        get { return _mCurrentMerchandisePage; }
        set
        {
            _mCurrentMerchandisePage = value;
            UpatePageIndicator();
        }
    }

    #region METHODS

    /// <summary>
    /// Carries the chosen main category and product through the download callbacks as one boxed
    /// object; DownloadedModel3D unboxes it, so any other param type there would throw
    /// InvalidCastException.
    /// </summary>
    struct PreviewMerchDownloadParam
    {
        public ShopCategory mainCategory;
        public ShopProductItem merchandise;
    }

    /// <summary>
    /// Read-only accessors for strings set in OnSerializeFrom; each is null until its tag has been
    /// read.
    /// </summary>
    public string thumbnailSelectedFace
    {
        get { return mThumbnailSelectedFace; }
    }

    public string thumbnailUnselectedFace
    {
        get { return mThumbnailUnselectedFace; }
    }

    public string coinsBuyPrefix
    {
        get { return mCoinsBuyPrefix; }
    }

    public string eStoreSelectedFace
    {
        get { return mEstoreSelectedFace; }
    }

    public string eStoreUnselectedFace
    {
        get { return mEstoreUnselectedFace; }
    }

    public string eStoreBuyPrefix
    {
        get { return mEstoreBuyPrefix; }
    }

    //  properties to show text depending on the currency
    public string eStoreCurrencyFace
    {
        get { return mEstoreCurrenyFace; }
    }

    public string CoinsCurrencyFace
    {
        get { return mCoinsCurrenyFace; }
    }

	//I feel so dirty registering an individual widget for every category, but since this will only happen once every
	//time you open the UI, and it gives consistent behavior from subcategories, its just the easiest thing I could think
	//of to do. Re-populating this list would not be a bottleneck at all. When this system is super flexible and 
	//populates itself from data, then it could automatically be taken care of.
    public void RegisterCategoryWidget(string keyName, UIWidget widget)
    {
        // Null or empty keys are ignored and registering an existing key replaces its widget; a
        // widget must be registered before OnLoadCategories runs for its category to be shown.
        if(string.IsNullOrEmpty(keyName))
            return;

        if(mCategoryPlaceholders.ContainsKey(keyName))
            mCategoryPlaceholders[keyName] = widget;
        else
            mCategoryPlaceholders.Add(keyName, widget);
    }

    /// <summary>
    /// Buttons of the last accepted category and subcategory choice; when a click arrives during
    /// loading they are reselected so the highlight stays on what is actually loading.
    /// </summary>
    private UISelectiveTweenButton mLastCategoryButton = null;
    private UISelectiveTweenButton mLastSubcategoryButton = null;

    public void SetChosenCategory(ShopCategory category, UISelectiveTweenButton categoryButton)
    {
        // Picking the category already chosen does nothing, so a repeat click does not reload its
        // subcategories; a new choice locks switching until OnLoadSubcategories answers.
        if(!mSubCategorySwitchLocked)
        {
            if(mChosenCategory != category) //only reload subcategories when the user switches between categories (buildings / clothes)
            {
                mLastCategoryButton = categoryButton;
                mChosenCategory = category;
                mSubCategorySwitchLocked = true;
                // The reply arrives in OnLoadSubcategories, which releases the lock this sets.
                ShopManager.Instance.GetSubCategories(category, OnLoadSubcategories);
            }
        }
        else
        {
            // While locked, the clicked button's own click handling runs again and the last
            // accepted button is reselected; calls with no button, as from OnLoadCategories, do
            // nothing while locked.
            if(categoryButton != null && mLastCategoryButton != null)
            {
                categoryButton.OnSelectiveClick(null, null);
                mLastCategoryButton.SetAsSelected();
            }
        }
    }

    //Only problem with this implementation is needing to be able to add and remove subcategories from the widget tree
    //in order to get dynamic behavior
    public void SetChosenSubcategory(ShopSubCategory subcategory, UISelectiveTweenButton subcategoryButton)
    {
        if(!mSubCategorySwitchLocked)
        {
            // A repeat choice of the same subcategory is ignored; a new one locks switching and
            // asks for its products sorted by lock level, answered in OnLoadMerchandices.
            if(mChosenSubcategory != subcategory)
            {
                mLastSubcategoryButton = subcategoryButton;
                mChosenSubcategory = subcategory;
                mSubCategorySwitchLocked = true;
                ShopManager.Instance.GetProductItems(null,
                    ShopEnums.ItemSorting.ByLockLevel,
                    subcategory,
                    OnLoadMerchandices);
                
                // The filter label shows the subcategory name at once, before its products arrive.
                UITextArea filterNameText = owner.FindWidget("Filter Name") as UITextArea;
                if(filterNameText != null)
                {
                    filterNameText.text = subcategory.Name;
                }
            }
        }
        //If we get a subcategory selection event while loading a new subcategory, reset initiate the click
        //event on our button as if we clicked it originally, since its state switching will be locked still on click
        else
        {
            if(subcategoryButton != null && mLastSubcategoryButton != null)
            {
                subcategoryButton.OnSelectiveClick(null, null);
                mLastSubcategoryButton.SetAsSelected();
            }
        }
    }

    public override void OnPostInit (UIWidget widget)
    {
        base.OnPostInit (widget);
        // Scans FilterSub1, FilterSub2 and so on, stopping at the first number with no widget;
        // with FilterSub1 to FilterSub6 present and FilterSub7 missing, six placeholders are
        // stored and any later ones are never reached.
        int index = 1;
        UIWidget mCurrWidget = null;
        do
        {
            mCurrWidget = owner.FindWidget("FilterSub" + index);
            index++;
            if(mCurrWidget != null)
                mSubcategoryPlaceholders.Add(mCurrWidget);

        } while (mCurrWidget != null);
    }

    public void OnLoadCategories(GetCategoriesResponse response)
    {
        // Every category widget is emptied first, so a category absent from this response leaves
        // its widget blank.
        foreach(KeyValuePair<string, UIWidget> kvp in mCategoryPlaceholders)
        {
            if(kvp.Value == null)
                continue;
            
            USShopCategory script = kvp.Value.GetScript<USShopCategory> ();
            if (script != null)
            {
                script.SetShopCategory (null);
            }
        }

        int categoryIndex = 0;
        foreach (ShopCategory category in response.categories)
        {
            // categoryIndex counts only categories whose name matched a placeholder; once that
            // count reaches the placeholder count, the remaining categories are skipped.
            if(mCategoryPlaceholders.Count <= categoryIndex)
                continue;

            UIWidget mCatWidget = null;
            mCategoryPlaceholders.TryGetValue(category.Name, out mCatWidget);            
            if (mCatWidget != null)
            {
                USShopCategory script = mCatWidget.GetScript<USShopCategory>();
                if(script != null)
                {
                    script.SetShopCategory(category);
                }
                categoryIndex++;
            }
            else
                Debug.LogWarning(category.Name + " placeholder is null " + mCategoryPlaceholders.Count);
        }

        //Populate it with your first category
        if (categoryIndex > 0)
        {
            // The configured default category is chosen and highlighted when it has a registered
            // widget with a category script; otherwise the first category of the response is used.
            bool defaultCategoryNameFound = false;
            if(mCategoryPlaceholders.ContainsKey(mDefaultCategoryName))
            {
                UIWidget defaultWidget = mCategoryPlaceholders[mDefaultCategoryName];
                if(defaultWidget != null)
                {
                    USShopCategory script = defaultWidget.GetScript<USShopCategory>();
                    if(script != null)
                    {
                        SetChosenCategory(script.category, null);
                        UISelectiveTweenButton defaultButton = defaultWidget as UISelectiveTweenButton;
                        if(defaultButton != null)
                        {
                            defaultButton.SetAsSelected();
                        }
                        defaultCategoryNameFound = true;
                    }
                }
            }
            
            if(!defaultCategoryNameFound)
            {
                // The response list is non-empty here, since at least one category matched a
                // placeholder.
                ShopCategory cat1 = response.categories[0];
                SetChosenCategory(cat1, null);
                if(cat1 != null && mCategoryPlaceholders.ContainsKey(cat1.Name))
                {
                    UISelectiveTweenButton catButton = mCategoryPlaceholders[cat1.Name] as UISelectiveTweenButton;
                    if(catButton != null)
                    {
                        catButton.SetAsSelected();
                    }
                }
            }
        }
    }

    public void OnLoadSubcategories(GetSubCategoriesResponse response)
    {
        // The lock is released before the default subcategory is clicked below, so that click can
        // pass the lock check in SetChosenSubcategory.
        mSubCategorySwitchLocked = false;
        foreach (UIWidget widget in mSubcategoryPlaceholders)
        {
            USShopSubcategory script = widget.GetScript<USShopSubcategory>();
            if (script != null)
            {
                script.SetShopCategory (null);
            }
        }

        // Subcategories are centred in the placeholder row: with 7 placeholders and 3
        // subcategories, offsetFromEnd is (7 - 3) / 2 = 2 and they fill slots 2, 3 and 4.
        int subCatIndex = 0;
        int offsetFromEnd = 0;
        int responseCount = response.subCategories.Count;
        // When there are more subcategories than placeholders, filling starts at slot 0 and the
        // extra subcategories get no widget.
        if(mSubcategoryPlaceholders.Count >= responseCount)
        {
            offsetFromEnd = (mSubcategoryPlaceholders.Count - responseCount) / 2;
            subCatIndex = offsetFromEnd;
        }
        // The first filled slot, or slot 0 when the row overflowed, becomes the default selection.
        int defaultSelectableIndex = offsetFromEnd;
        foreach (ShopSubCategory category in response.subCategories)
        {
            if (mSubcategoryPlaceholders.Count > subCatIndex)
            {
                UIWidget widget = mSubcategoryPlaceholders[subCatIndex];

                if (widget != null)
                {
                    USShopSubcategory script = widget.GetScript<USShopSubcategory>();
                    if (script != null)
                    {
                        script.SetShopCategory(category);
                    }
                }
            }
            
            subCatIndex++;
        }
        
        if(mSubcategoryPlaceholders.Count > defaultSelectableIndex)
        {
            //needs to use the inner create subcategory atm until we set the room for a different switching group for different
            //hierarchical levels
            UISelectiveTweenButton defaultButton = mSubcategoryPlaceholders[defaultSelectableIndex].parent as UISelectiveTweenButton; //default widget
            // The click delay is zeroed only for this selection and then restored, so later user
            // clicks keep the normal delay.
            float oldClickDelay = defaultButton.clickDelay;
            defaultButton.clickDelay = 0; //This is to prevent the sound from playign on open first category
            defaultButton.SetAsSelected();
            defaultButton.clickDelay = oldClickDelay; 
            // The selection reaches the subcategory script on the button's picture, which loads its products.
            mSubcategoryPlaceholders[defaultSelectableIndex].OnMouseClick(KeyCode.Mouse0, Vector2.zero);

            // Stored so a click that arrives while the products load can restore this highlight.
            mLastSubcategoryButton = defaultButton;
        }
    }

    protected virtual void OnLoadMerchandices(GetProductItemsResponse response)
    {
        // A null reply only releases the lock and leaves the current grid and pages as they were.
        if(response == null)
        {
            mSubCategorySwitchLocked = false;
            return;
        }

        UIGrid merchGrid = owner.FindWidget("MerchandiseGrid") as UIGrid;
        if (merchGrid != null)
        {
            // Ceiling division: 13 products with a capacity of 6 give 13 / 6 = 2 plus 1 for the
            // remainder, so 3 pages; with no grid or zero capacity the old total is kept.
            if(merchGrid.displayCapacity > 0)
            {
                mTotalMerchandisePage = response.shopProducts.Count / merchGrid.displayCapacity;
                if (response.shopProducts.Count % merchGrid.displayCapacity > 0)
                    mTotalMerchandisePage++;

            }
        }
        
        // Must be set before DisplayMerchandises, because ResetToFirstThumbnail picks its child
        // from the current page.
        mCurrentMerchandisePage = 1;
        mCurrentMerchandises = response.shopProducts;
        DisplayMerchandises(mCurrentMerchandises);
        //resets the inventory grid to clothes instead of using the index from before
        USPopulateInventoryGrid.Instance.SetCategory(ItemFilterType.Clothing);
        USPopulateInventoryGrid.Instance.RepopulateGrid();
        // The HUD frame is put back at front index 0, as OnOpen does, once the grids have been
        // refilled.
        UIManager.Instance.InsertFrontFrameAt(USHUDInterface.Instance.owner as UIFrame, 0);
    }
    
    /// <summary>
    /// Message passed to OutsideLinkHandler.OpenEstore when the player lacks enough eStore points
    /// for the chosen item.
    /// </summary>
    const string mSkipText = "<b>You do not have enough Privaza eStore Points to purchase this item.</b><br /><br />eStore Points may be purchased from Privaza eStore. Get your parents permission before purchasing items or disclosing information online.";

    void RemoveOpenDialogues()
    {
        // Closes the naming and gift dialogs if open and drops the references so nothing later
        // acts on a closed dialog.
        if(mNameAvatar != null)
        {
            mNameAvatar.CloseDialogue();
            mNameAvatar = null;
        }
        if(mAvatarGifts != null) 
        {
            mAvatarGifts.CloseDialogue();
            mAvatarGifts = null;
        }
    }

    void RefreshGrid(UIGrid grid)
    {
        // Called from OnUpdate when the grid size changes: the grid script refreshes, then the
        // page count and current page are recomputed for the new capacity.
        if(grid != null)
        {
            USPopulateMerchandiseGrid populateMerchandiseGrid = grid.GetScript<USPopulateMerchandiseGrid>();
            if (populateMerchandiseGrid != null)
            {
                populateMerchandiseGrid.Refresh();
            }

            int listCount = 0;
            if(mCurrentMerchandises != null)
            {
                listCount = mCurrentMerchandises.Count;
            }
            // Zero capacity sets both counts to 0, so the label reads 0 of 0.
            if(grid.displayCapacity > 0)
            {
                mTotalMerchandisePage = listCount / grid.displayCapacity;
                if(listCount % grid.displayCapacity > 0)
                    mTotalMerchandisePage++;

                // With a capacity of 6, a selected thumbnail with gridIndex 7 gives 7 / 6 = 1 plus
                // 1 for the remainder, so page 2, while gridIndex 6 gives page 1; the grid then
                // scrolls to row (page - 1) * rows.
                if (USMerchandiseThumbnail.currSelectedThumbnail != null)
                {
                    mCurrentMerchandisePage = USMerchandiseThumbnail.currSelectedThumbnail.gridIndex / grid.displayCapacity;
                    if (USMerchandiseThumbnail.currSelectedThumbnail.gridIndex % grid.displayCapacity != 0)
                        mCurrentMerchandisePage++;
                    grid.displayIndex = new Vector2(0, (mCurrentMerchandisePage - 1) * grid.rows);
                }
            }
            else
            {
                mTotalMerchandisePage = 0;	
                mCurrentMerchandisePage = 0;
            }
            // Needed even after the setter ran, since mTotalMerchandisePage changes without the
            // setter and the setter is skipped when no thumbnail is selected.
            UpatePageIndicator();
        }
    }

    private void DisplayMerchandises(List<ShopProductItem> shopProducts)
    {
        // Fills the grid with the given products, then selects the first thumbnail of the current
        // page.
        UIGrid merchGrid = owner.FindWidget("MerchandiseGrid") as UIGrid;
        if(merchGrid != null)
        {
            USPopulateMerchandiseGrid populateMerchandiseGrid = merchGrid.GetScript<USPopulateMerchandiseGrid>();
            if(populateMerchandiseGrid != null)
            {
                populateMerchandiseGrid.PopulateGrid(shopProducts);
            }
            ResetToFirstThumbnail(merchGrid);
        }
    }

    private void ResetToFirstThumbnail(UIGrid grid)
    {
        // Child index of a page's first cell: on page 2 of a grid with 2 rows and 3 columns it is
        // (2 - 1) * 2 * 3 = 6; this needs a page of at least 1.
        UIWidget widget =  grid.children[(mCurrentMerchandisePage -1) * grid.rows * grid.columns];
        if (widget != null)
        {
            UIWidget thumbnailWidget = widget.FindWidget("MerchandiseThumb");
            if (thumbnailWidget != null) 
            {
                USMerchandiseThumbnail thumbnail = thumbnailWidget.GetScript<USMerchandiseThumbnail>();    
                if(thumbnail != null)
                    thumbnail.SetAsSelected();
            }                 
        }    
    }

    public void GoToNextMerchandisePage()
    {
        // The pre-increment goes through the setter and the result is capped at the last page: on
        // page 3 of 3, ++ gives 4 and Mathf.Min returns 3.
        mCurrentMerchandisePage = Mathf.Min(++mCurrentMerchandisePage, mTotalMerchandisePage);

        UIGrid merchGrid = owner.FindWidget("MerchandiseGrid") as UIGrid;
        if (merchGrid != null)
        {
            // The grid scrolls by rows, so page n shows from row rows * (n - 1), and the first
            // thumbnail of that page is selected.
            merchGrid.displayIndex = new Vector2(0, merchGrid.rows * (mCurrentMerchandisePage - 1));
            ResetToFirstThumbnail(merchGrid);
        }
    }

    public void GoToPreviousMerchandisePage()
    {
        // Pre-decrement with a floor of 1, so pressing previous on page 1 stays on page 1.
        mCurrentMerchandisePage = Mathf.Max(--mCurrentMerchandisePage, 1);
        UIGrid merchGrid = owner.FindWidget("MerchandiseGrid") as UIGrid;
        if(merchGrid != null)
        {
            merchGrid.displayIndex = new Vector2(0, merchGrid.rows * (mCurrentMerchandisePage - 1));
            ResetToFirstThumbnail(merchGrid);
        }
    }

    void OnPreviewBgTextureLoaded(string pPath, System.Object pTexture, System.Object pParam)
    {
        // Callback for the background texture request; if Close has already dropped the background
        // plane, the texture is ignored.
        if(mPreviewBackground != null)
        {
            Texture2D texture = pTexture as Texture2D;
            if(mPreviewBackground.GetComponent<Renderer>() != null && mPreviewBackground.GetComponent<Renderer>().material != null)
            {
                mPreviewBackground.GetComponent<Renderer>().material.mainTexture = texture;
                mPreviewBackground.GetComponent<Renderer>().material.shader = Shader.Find("UI2DShader-100");
            }
        }
    }
    
    void DownloadedAvatarModel3D(GameObject avatar, System.Object param)
    {
        // Adapts the avatar assembler's callback signature to DownloadedModel3D, passing no path.
        DownloadedModel3D(null, avatar, param);
    }

    /// <summary>
    /// Builds the preview around one downloaded object: it creates the camera, render target,
    /// background and light once, swaps in the new item, dresses a mannequin for clothing and
    /// consumables or frames a wrapped item otherwise, and renders one frame into the preview
    /// texture.
    /// </summary>
    void DownloadedModel3D(string path, System.Object gameObj, System.Object param)
    {
        // Each new preview starts with no rotation limit and zero accumulated yaw; the non-avatar
        // branch turns the limit back on for some item types.
        mImposeRotationLimit = false;
        mAccumulatedRotation = 0;
        if(mPreviewCamera == null)
        {
            mPreviewCamera = new GameObject();
            mPreviewCamera.AddComponent<Camera>();
            mPreviewCamera.name = "Preview Camera";
            // The camera draws only the Hidden layer, where every preview object is placed, and a
            // depth of -10 orders it before cameras with higher depth.
            mPreviewCamera.GetComponent<Camera>().cullingMask = 1 << RaycastLayer.Hidden;
            mPreviewCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
            mPreviewCamera.GetComponent<Camera>().farClipPlane = 25;
            mPreviewCamera.GetComponent<Camera>().fieldOfView = 60;
            mPreviewCamera.GetComponent<Camera>().depth = -10;
            
            mPreviewCamera.AddComponent<RenderToTextureCamera>();
            
            mPreviewCamera.transform.parent = mMerchPreview.transform;
            // The audio listener moves to the preview camera; Close calls AddAudioListener with no
            // argument when the shop closes.
            SoundManager.Instance.AddAudioListener(mPreviewCamera.transform);
        }
        
        UIRenderTexture previewTexture = owner.FindWidget("Merchandise Preview") as UIRenderTexture;
        if(previewTexture != null)
        {
            // The render texture is created once, sized to the preview widget's rect with a 32-bit
            // depth buffer, and kept until Close destroys it.
            if(previewTexture.texture == null)
            {
                previewTexture.texture = new RenderTexture((int)previewTexture.region.rect.width, (int)previewTexture.region.rect.height, 32);
            }
            mPreviewCamera.GetComponent<Camera>().targetTexture = previewTexture.texture;
        }
        
        if(mPreviewBackground == null)
        {
            // The background plane is a child of the camera so it stays behind the item wherever
            // the camera is moved; its texture arrives later through OnPreviewBgTextureLoaded.
            mPreviewBackground  = GameObject.CreatePrimitive(PrimitiveType.Plane);
            mPreviewBackground.name = "Preview Background";
            mPreviewBackground.transform.parent = mPreviewCamera.transform;
            mPreviewBackground.transform.localPosition = new Vector3(0, -2.760807f, 6.329399f);
            mPreviewBackground.transform.localScale = new Vector3(1, 1, 1.462426f);
            
            Quaternion xRot = new Quaternion();
            xRot.eulerAngles = new Vector3(90f, 180f, 0f);
            mPreviewBackground.transform.localRotation = xRot;
            mPreviewBackground.layer = RaycastLayer.Hidden;

            DownloadManager.LoadAsset("Shop_Item_BG_Texture.png", 0, OnPreviewBgTextureLoaded, typeof(Texture2D), null, false, false, false,
                                      USWorldShopManager.Instance.mWorldShopOID, null);
        }
        
        if(mPreviewLighting == null)
        {
            mPreviewLighting = new GameObject();
            mPreviewLighting.name = "Preview Lighting";
            Light mShopLight = mPreviewLighting.AddComponent<Light>();
            
            mShopLight.type = LightType.Directional;
            mShopLight.intensity = 0.5f;
            // The light's culling mask is limited to the Hidden layer, so it lights only the
            // preview objects.
            mShopLight.cullingMask = 1 << RaycastLayer.Hidden;
            
            Quaternion xRot = new Quaternion();
            xRot.eulerAngles = new Vector3(65f, 315f, 0f);
            mPreviewLighting.transform.rotation = xRot;
            mPreviewLighting.transform.parent = mMerchPreview.transform;
        }
        
        // The previous item is destroyed even when the new download yielded nothing, so a missing
        // model leaves the preview empty.
        if(mPreviewObj != null)
        {
            Destroy(mPreviewObj);
            mPreviewObj = null;
        }
        
        // Unboxing the struct; every caller in this class passes a PreviewMerchDownloadParam here.
        PreviewMerchDownloadParam previewParam =(PreviewMerchDownloadParam)param;
        ShopProductItem merchandise = previewParam.merchandise;

        if(mAvatar != null)
        {
            // The mannequin is rebuilt when the product has no subcategory id or its subcategory
            // differs from the one last previewed; within one subcategory the existing mannequin
            // is reused.
            if(merchandise.FkSubCategoryId == null || mAvatarSubcategory != merchandise.FkSubCategoryId)
            {
                Destroy(mAvatar); //reset each pkg anim plays properly
                mAvatar = null;
            }
        }
        mAvatarSubcategory = merchandise.FkSubCategoryId;
        GameObject loadedGameObject = gameObj as GameObject;
        Renderer[] renderers = null;
        if(loadedGameObject != null)
        {
            // For avatar products the loaded object itself becomes the preview and gets the
            // player's first idle clip to play as "shopIdle"; other products are cloned.
            if(merchandise != null && merchandise.productType == ShopProductItem.ProductType.Avatar)
            {
                mPreviewObj = loadedGameObject;
                CharacterAnimations charAnimations = PlayerController.Instance.gameObject.GetComponent<CharacterAnimations>();
                if(charAnimations != null && charAnimations.idles != null && charAnimations.idles.Length > 0)
                {
                    AnimationClip clip = charAnimations.idles[0];
                    if(clip != null)
                    {
                        Animation anim = loadedGameObject.GetComponentInChildren<Animation>();
                        if(anim != null)
                        {
                            anim.AddClip(clip, "shopIdle");
                            anim.Play("shopIdle");
                        }
                    }
                }
            }
            else
            {
                mPreviewObj = Instantiate(loadedGameObject); //must instantiate so that system doesnt have two pointers
                                                                           //to same object
            }
            mPreviewObj.name = "Merchandise Preview";
            
            // Inactive renderers are included so parts switched on later are also on the Hidden
            // layer the preview camera draws.
            renderers = mPreviewObj.GetComponentsInChildren<Renderer>(true);
            foreach (Renderer r in renderers)
            {
                r.gameObject.layer = LayerMask.NameToLayer("Hidden");
            }
        }
        else
        {
            // With nothing loaded the method stops here, after the old item was already removed.
            return;
        }
        
        bool avatarAttached = false;
        // This branch is entered for any item with a category list, whatever its main category,
        // since the loop below walks that list.
        if(merchandise.GsfStoreItem != null && merchandise.GsfStoreItem.item != null
            && merchandise.GsfStoreItem.item.itemCategories != null)
        {
            foreach(GSFItemCategory itemCategory in merchandise.GsfStoreItem.item.itemCategories)
            {
                // Each category of the item is looked up, and the mannequin is used only for
                // clothing or consumable types; an item with several such categories runs this
                // block once per category.
                ItemCategory typeOfClothing = InventoryManager.GetItemType(itemCategory.oid);
                if(typeOfClothing == ItemCategory.Clothing || 
                   typeOfClothing == ItemCategory.ConsumableVanity ||
                   typeOfClothing == ItemCategory.ConsumableAbility)
                {
                    bool firstAttachment = false;
                    // firstAttachment is true only for the call that builds the mannequin, and it
                    // is passed to DressUpItem.
                    if(mAvatar == null)
                    {
                        firstAttachment = true;
                        List<AvatarAssets> allAvatars = AvatarManager.Instance.GetAllLoadedAvatars();
                        foreach(AvatarAssets currAvatar in allAvatars)
                        {
                            // The mannequin is a clone of the loaded avatar whose oid matches the
                            // player's active avatar; failing that, the object holding the
                            // player's Animation is cloned.
                            if(currAvatar.gsfPlayerAvatar.oid.ToLong() == ClientManager.Instance.player.activePlayerAvatar.oid.ToLong())
                            //activePlayerAvatar is cached "always" on first avatar actually spawned
                            {
                                mAvatar = Instantiate(currAvatar.avatarGameObj);
                                break;
                            }
                        }
                        if(mAvatar == null) //then try the normal animation
                        {
                            Animation anim = PlayerController.Instance.gameObject.GetComponentInChildren<Animation>();
                            if(anim != null)
                            {
                                mAvatar = Instantiate(anim.gameObject); //gets only player as object
                            }
                        }
                        // The mannequin is placed at (10, 0, 0) under the preview root, and the
                        // camera is framed on it further down.
                        mAvatar.name = "Shop Preview Zing";
                        mAvatar.transform.position = new Vector3(10, 0,0);
                        mAvatar.transform.parent = mMerchPreview.transform;
                    }
                    
                    
                    Animation mMannequinAnimation = mAvatar.GetComponentInChildren<Animation>();
                    
                    if(typeOfClothing == ItemCategory.Clothing)
                    {
                        // Clothing is put on the mannequin, and the mannequin gets one
                        // MannequinAnimations component set to the Hidden layer.
                        DressAvatarManager.Instance.DressUpItem(mPreviewObj, mAvatar, firstAttachment);
                        if(mMannequinAnimation != null)
                        {
                            MannequinAnimations mAniManager = mMannequinAnimation.gameObject.GetComponent<MannequinAnimations>();
                            if(mAniManager == null)
                            {
                                mAniManager = mMannequinAnimation.gameObject.AddComponent<MannequinAnimations>();
                            }
                            mAniManager.layer = RaycastLayer.Hidden;
                        }
                    }
                    else if(typeOfClothing == ItemCategory.ConsumableVanity
                        || typeOfClothing == ItemCategory.ConsumableAbility)
                    {
                        // Consumables first strip whatever the mannequin carries, then attach the
                        // previewed item, and any FaceCamera on it is made to face the preview
                        // camera.
                        ConsumableItemsManager.Instance.StripPlayer(mAvatar);
                        ConsumableItemsManager.Instance.AttachToPlayer(mAvatar, null, mPreviewObj, null);
                        FaceCamera faceCamera = mAvatar.GetComponentInChildren<FaceCamera>();
                        if(faceCamera != null)
                        {
                            faceCamera.overrideCamera = mPreviewCamera.GetComponent<Camera>();
                        }

                        
                        //adds the consumable animations to the scene
                        if(mMannequinAnimation != null)
                        {
                            ConsumableAnimations consAnimManager = mMannequinAnimation.gameObject.GetComponent<ConsumableAnimations>();
                            if(consAnimManager == null)
                            {
                                consAnimManager = mMannequinAnimation.gameObject.AddComponent<ConsumableAnimations>();
                            }
                            consAnimManager.layer = RaycastLayer.Hidden;
                        }
                    }
                    // The camera sits at x 10.9303 level with the mannequin, about 0.93 units
                    // along x from it; the two face each other and the camera then rises 0.46
                    // units along its own up axis.
                    mPreviewCamera.transform.position = new Vector3(10.9303f, mAvatar.transform.position.y, mAvatar.transform.position.z);
                    mPreviewCamera.transform.LookAt(mAvatar.transform);
                    mAvatar.transform.LookAt(mPreviewCamera.transform);
                    mPreviewCamera.transform.Translate(new Vector3(0f,0.46f,0f));
                    if(typeOfClothing == ItemCategory.ConsumableVanity 
                        || typeOfClothing == ItemCategory.ConsumableAbility)
                    {
                        // With the mannequin set, this turns it by +10 degrees around y, since
                        // RotatePreviewObject applies the negated angle.
                        RotatePreviewObject(-10f);
                    }
                    foreach(Renderer r in mAvatar.GetComponentsInChildren<Renderer>(true)) //the true includes inactive renderers
                    {
                        // Once framing is done, the character's renderers are moved to the
                        // Hidden layer. This comes after every attachment step so the newly
                        // attached parts are covered too.
                        r.gameObject.layer = RaycastLayer.Hidden;
                    }
                    
                    avatarAttached = true;

                }
            }
        }
        // for rotating decorated stuff
        if(merchandise.GsfStoreItem != null && merchandise.GsfStoreItem.item != null
            && merchandise.GsfStoreItem.item.itemCategories != null)
        {
            // Window items are tipped 90 degrees about their local left axis; RotateAroundLocal
            // takes radians, hence the Deg2Rad factor.
            foreach(GSFItemCategory itemCategory in merchandise.GsfStoreItem.item.itemCategories)
            {
                ItemCategory typeOfDecor = InventoryManager.GetItemType(itemCategory.oid);
                if(typeOfDecor == ItemCategory.Window) // Window must be changed to Decorative in case a different object comes
                                                        // that will be always rotated relation to the wall(s)
                {
                    mPreviewObj.transform.RotateAroundLocal (Vector3.left, (90 * Mathf.Deg2Rad));
                }
               
            }
        }
        if(!avatarAttached)
        {
            // Items not worn by the mannequin are wrapped in a new parent at the origin and turned
            // 25 degrees in yaw, so later rotation and framing act on the wrapper.
            GameObject mObj = mPreviewObj;
            mPreviewObj = new GameObject("Shop Merchandise Wrapper");
            mObj.transform.parent = mPreviewObj.transform;
            mPreviewObj.transform.Rotate(new Vector3(0, 25, 0)); //looks nice but issue on emp mesh rotating
            mObj.transform.position = Vector3.zero;
            mPreviewObj.transform.position = Vector3.zero;

            if(merchandise != null)
            {
                // Rugs, wall decorations, windows and doors get the rotation limit; any other item
                // turns freely.
                bool limitRotation = false;
                if(merchandise.GsfStoreItem != null && merchandise.GsfStoreItem.item != null
                && merchandise.GsfStoreItem.item.itemCategories != null)
                {
                    foreach(GSFItemCategory itemCategory in merchandise.GsfStoreItem.item.itemCategories)
                    {
                    ItemCategory itemType = InventoryManager.GetItemType(itemCategory.oid);
                    switch (itemType)
                    {
                        case ItemCategory.Rug:
                            // For rugs every transform under the wrapper is re-parented to the
                            // item and tilted 30 degrees about its x axis.
                            foreach (Transform trans in mPreviewObj.GetComponentsInChildren<Transform>())
                            {
                                if (trans.gameObject != mPreviewObj)
                                {
                                    trans.parent = mObj.transform;
                                    trans.Rotate(new Vector3(30, 0,0));
                                }
                            }
                               limitRotation = true;
                           break;
                        case ItemCategory.WallDecoration:
                        case ItemCategory.Window:
                        case ItemCategory.Door:
                            limitRotation = true;
                            break;
                        default:
                            break;
                    }
                    }
                }
                mImposeRotationLimit = limitRotation;
            }
            
            Vector3 mMax = mPreviewObj.transform.position;
            // Both corners start at the wrapper's position, the origin, so the framed box always
            // includes the origin; a renderer spanning x 1 to 3 yields a box from x 0 to 3.
            Vector3 mMin = new Vector3(mMax.x, mMax.y, mMax.z);
            Vector3 mMinPos = new Vector3(mMax.x, mMax.y, mMax.z); //sometimes if the bounds sizes are all 0 it skews in a direction which shouldn't happen
            if(renderers != null)
            {
                foreach(Renderer r in renderers)
                {
                    // Legacy particle renderers are left out of the box that the camera frames.
                    if(r is ParticleRenderer)
                        continue;
                    if(mMin.x > r.bounds.min.x)
                        mMin.x = r.bounds.min.x;
                    if(mMinPos.x < r.bounds.max.x)
                        mMinPos.x = r.bounds.max.x;
                    if(mMin.y > r.bounds.min.y)
                        mMin.y = r.bounds.min.y;
                    if(mMinPos.y < r.bounds.max.y)
                        mMinPos.y = r.bounds.max.y;
                    if(mMin.z > r.bounds.min.z)
                        mMin.z = r.bounds.min.z;
                    if(mMinPos.z < r.bounds.max.z)
                        mMinPos.z = r.bounds.max.z;
                }
            }
            // Guns inside the item get autoCleanup set to true.
            LDGun[] guns = mPreviewObj.GetComponentsInChildren<LDGun>();
            if(guns != null && guns.Length > 0)
            {
                foreach(LDGun gun in guns)
                {
                    gun.autoCleanup = true;
                }
            }
            LDSimpleTrigger[] simpleTriggers = mPreviewObj.GetComponentsInChildren<LDSimpleTrigger>();
            foreach(LDSimpleTrigger trig in simpleTriggers)
            {
                // Triggers fired by click or external events have sync turned off and are started
                // locally through ForceStartScript(false); multi-stage triggers below do the same
                // for click triggers.
                if(trig.eventType == LDSimpleTrigger.EventType.OnClick || trig.eventType == LDSimpleTrigger.EventType.OnExternalTrigger)
                {
                    trig.sync = false;
                    trig.ForceStartScript(false);
                }
            }
            LDMultiStageTrigger[] multiStageTriggers = mPreviewObj.GetComponentsInChildren<LDMultiStageTrigger>();
            foreach(LDMultiStageTrigger trig in multiStageTriggers)
            {
                if(trig.eventType == LDMultiStageTrigger.EventType.OnClick)
                {
                    trig.ForceStartScript(false);
                }
            }
            
            // A box from (-1, 0, -0.5) to (1, 2, 0.5) has its centre at (0, 1, 0) and extents (1,
            // 1, 0.5), so mCenterMax is 1.
            Bounds mTotalBounds = new Bounds();
            mTotalBounds.SetMinMax(mMin, mMinPos);
            Vector3 framePos = mTotalBounds.center;
            float mCenterMax = Mathf.Max(mTotalBounds.extents.y, mTotalBounds.extents.x);
            
            // With those numbers the camera goes to (0, 1.15, 2.5): 0.15 above the centre and back
            // by the z extent plus twice the larger of the x and y extents, then looks at the
            // centre.
            mPreviewCamera.transform.position = new Vector3(framePos.x, framePos.y + 0.15f, framePos.z + mTotalBounds.extents.z + mCenterMax * 2f);
            mPreviewCamera.transform.LookAt(framePos);
            
            //Added so if the preview object came from a coin button, don't show
            Camera[] attached_Cameras = mPreviewObj.GetComponentsInChildren<Camera>();
            foreach(Camera cam in attached_Cameras)
            {
                // Cameras inside the item get a culling mask of 0, so they draw nothing, and clear
                // to a nearly transparent light blue.
                cam.clearFlags = CameraClearFlags.SolidColor;
                cam.backgroundColor = new Color(0.78f, 0.85f, 0.96f, 0.02f);
                cam.cullingMask = 0;
            }
        }
        
        // One frame is rendered right away, so the texture shows the new item without waiting for
        // the next regular render.
        mPreviewCamera.GetComponent<Camera>().Render();
        // Parenting under the root lets Close destroy the item along with the rest of the preview.
        mPreviewObj.transform.parent = mMerchPreview.transform;
    }

	/// <summary>
	/// Set per item in DownloadedModel3D and read by RotatePreviewObject; mAccumulatedRotation
	/// holds the summed yaw in degrees while the limit is on.
	/// </summary>
	protected bool mImposeRotationLimit = false;
	protected float mAccumulatedRotation = 0;
    /// <summary>
    /// Open dialogs, kept so RemoveOpenDialogues can close them; each is cleared again by its own
    /// callback.
    /// </summary>
    protected NameAvatar mNameAvatar = null;
    protected AvatarGifts mAvatarGifts = null;
    /// <summary>
    /// Subcategory id of the last previewed product, compared in DownloadedModel3D to decide
    /// whether the mannequin is rebuilt.
    /// </summary>
    protected GSFOID mAvatarSubcategory = null;

    public virtual void PreviewMerchandise(ShopProductItem merchandise, bool isLocked)
    {
        // The chosen product is stored even when null, which leaves nothing for the buy methods to
        // act on.
        mChosenMerchandise = merchandise;

        if(merchandise != null)
        {
            PreviewMerchDownloadParam pmdParam;
            pmdParam.mainCategory = mChosenCategory;
            pmdParam.merchandise = merchandise;
            if(merchandise.Model3D != null)
            {
                // Items and currency load as GameObject assets, avatars through an
                // AvatarAssembler; other product types start no load and the old preview stays.
                switch(merchandise.productType)
                {
                case ShopProductItem.ProductType.Item:
                case ShopProductItem.ProductType.Currency:
                    DownloadManager.LoadAsset(merchandise.Model3D.fullUrl, merchandise.Model3D.fileSize, DownloadedModel3D, typeof(GameObject),
                                              pmdParam, false, false, false, USWorldShopManager.Instance.mWorldShopOID, null);
                break;
                case ShopProductItem.ProductType.Avatar:
                    AvatarAssembler helperAssembler = new AvatarAssembler(merchandise.Model3D.fullUrl, false);
                    helperAssembler.LoadAvatar(DownloadedAvatarModel3D, pmdParam);
                    break;
                }

            }
            else // if null, just send nothing
            {
                // Without a model the callback runs straight away with no object, which clears the
                // old preview and returns.
                DownloadedModel3D(null, null, pmdParam);
            }
            
            // Text widgets are searched under the owner unless both detail panels exist, in which
            // case the panel matching the product is shown and searched.
            UIWidget mPreviewParent = owner;
            
            UIWidget mPreviewDetails = owner.FindWidget("WsDetails");
            UIWidget mPreviewDetailsCollection = owner.FindWidget("WsDetailsCollection");
            if(mPreviewDetails != null && mPreviewDetailsCollection != null)
            {
                // A product without a collection name uses the plain details panel; otherwise the
                // collection panel shows the name followed by " Collection".
                if(string.IsNullOrEmpty(merchandise.CollectionName))
                {
                    mPreviewDetails.visible = true;
                    mPreviewDetailsCollection.visible = false;
                    mPreviewParent = mPreviewDetails;
                }
                else
                {
                    mPreviewDetails.visible = false;
                    mPreviewDetailsCollection.visible = true;
                    mPreviewParent = mPreviewDetailsCollection;
                    UITextArea mCollTA = mPreviewParent.FindWidget("CollectionName") as UITextArea;
                    if(mCollTA != null)
                        mCollTA.text = merchandise.CollectionName + " Collection";
                }
            }
            UIBitmapFont mPreviewName = mPreviewParent.FindWidget("PreviewName") as UIBitmapFont;
            if(mPreviewName != null)
                mPreviewName.SetChars(merchandise.Name);
            
            UITextArea mPreviewDetail = mPreviewParent.FindWidget("PreviewDetail") as UITextArea;
            if(mPreviewDetail != null)
                mPreviewDetail.text = merchandise.Description;
            
            UITextArea mPreviewCost = mPreviewParent.FindWidget("Preview Cost") as UITextArea;
            if(mPreviewCost != null)
                mPreviewCost.text = ""+merchandise.Price;
            
            UIButton mBuy = mPreviewParent.FindWidget("BuyBTN") as UIButton;
            if(mBuy != null)
            {
                // A locked product gets a tooltip built from the localized message and its
                // required level, and its buy button is disabled.
                if(isLocked)
                {
                    mBuy.tooltip = string.Format(Localization.Instance.Get("LOC_WorldShop_ItemLocked"),merchandise.RequiredLevel);
                    mBuy.SetState(UIButton.State.Enabled, false);
                }
                else
                {
                    mBuy.tooltip = string.Empty;
                    mBuy.SetState(UIButton.State.Enabled, true);
                }
            }
        }
    }

    public virtual void BuyMerchandise()
    {
        // Products priced in "ePoints" check the player's eStore stat against the store price:
        // short players get the eStore message, the rest get a confirmation.
        if (mChosenMerchandise.FkCurrency.Name == "ePoints")
        {
            int estorePoints = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.ESTORE);
            if(estorePoints < mChosenMerchandise.GsfStoreItem.price)
            {
                //  display set text panel here
                OutsideLinkHandler.OpenEstore(mSkipText,"estore_item");
            }
            else
            {
                MessageDialogManager.Instance.ClearQueue();
                //confirms your purchase then processes
                ConfirmMessage mConfirmMessage = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Confirm", "Are you sure you want to spend " + 
                mChosenMerchandise.Price + " eStore points on "+ mChosenMerchandise.Name+"?")as ConfirmMessage;
                // Only "Yes" has a handler; "No" closes the dialog with no purchase.
                mConfirmMessage.ConfigureConfirmButton(ConfirmEstoreBuy, "Yes");
                mConfirmMessage.ConfigureCancelButton(null, "No");
            }
            
        }
        else if(mChosenMerchandise.productType == ShopProductItem.ProductType.Avatar)
        {
            mNameAvatar = new NameAvatar("root uiwidget WorldShop_Layout", string.Empty, AvatarHandler, null);
        }
        else
        {
            ShopManager.Instance.BuyProductItem(mChosenMerchandise, BuyTransactionCompleted);
        }
    }

    protected virtual void ConfirmEstoreBuy()
    {
        // Runs after the player confirms an eStore purchase, with the same avatar-naming split as
        // BuyMerchandise.
        if(mChosenMerchandise.productType == ShopProductItem.ProductType.Avatar)
        {
            mNameAvatar = new NameAvatar("root uiwidget WorldShop_Layout", string.Empty, AvatarHandler, null);
        }
        else
        {
            ShopManager.Instance.BuyProductItem(mChosenMerchandise, BuyTransactionCompleted);
        }
    }

    protected virtual void AvatarHandler(string avatarName, object callData)
    {
        // The naming dialog is finished when this runs; a null name means it was cancelled, so
        // nothing is bought.
        mNameAvatar = null;
        if(avatarName != null)
        {
            ShopManager.Instance.BuyAvatar(mChosenMerchandise, avatarName, BuyTransactionCompleted);
        }
    }

    protected virtual void BuyTransactionCompleted(ProductItemTransactionResponse response)
    {
        // A successful purchase refreshes both balances through OnGetMoney, and any gift items are
        // shown in a gift dialog.
        if(response.transactionOk)
        {
            CurrencySVCS.Instance.GetPlayerMoney(OnGetMoney);
            if(response.giftItems != null)
            {
                mAvatarGifts = new AvatarGifts(string.Empty, response.giftItems, CloseGiftsHandler);
            }
        }
        else
        {
            // A failure clears queued messages and shows the server's error text in a timed
            // warning.
            MessageDialogManager.Instance.ClearQueue();
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Purchase status", response.errorDescription + " Please try again later.");
        }
    }

    void CloseGiftsHandler()
    {
        // Clears the gift dialog reference once it closes itself.
        mAvatarGifts = null;
    }


    protected void OnGetMoney(GetPlayerMoneyResponse response)
    {
        // Only "ePoints" and "Coinz" are copied into the shop manager; other currencies are
        // ignored, and amounts are cast to int.
        for(int i = 0; i < response.lstMoneyByCurrency.Count; ++i)
        {
            if(response.lstMoneyByCurrency[i].Name == "ePoints")
            {
                USWorldShopManager.Instance.playerRealMoney = (int)response.lstMoneyByCurrency[i].Amount;
            }
            else if (response.lstMoneyByCurrency[i].Name == "Coinz")
            {
                USWorldShopManager.Instance.playerNormalMoney = (int)response.lstMoneyByCurrency[i].Amount;
            }
        }
    }

    public virtual void Open()
    {
        // Entry point of the loading chain, which continues in OnLoadCategories.
        ShopManager.Instance.GetCategories(OnLoadCategories);
    }
    
    public virtual void Close()
    {
        // Called with no argument here, after DownloadedModel3D moved the listener to the preview
        // camera.
        SoundManager.Instance.AddAudioListener();
        RemoveOpenDialogues();

        // Destroying the root also destroys every child under it, so the references to those
        // children are cleared here.
        if (_mMerchPreview != null)
        {
            Destroy(_mMerchPreview);
            _mMerchPreview = null;
            mPreviewObj = null;
            mPreviewCamera = null;
            mPreviewLighting = null;
            mPreviewBackground = null;
        }
        // These checks handle preview objects that are not under the root, since the root was
        // already cleared above.
        if (mPreviewObj != null)
        {
            Destroy(mPreviewObj);
            mPreviewObj = null;
        }
        if (mPreviewCamera != null)
        {
            Destroy(mPreviewCamera);
            mPreviewCamera = null;
        }
        if (mPreviewLighting != null)
        {
            Destroy(mPreviewLighting);
            mPreviewLighting = null;
        }

        // Category and subcategory widgets are emptied, so the next Open starts from blank
        // widgets.
        foreach(KeyValuePair<string, UIWidget> kvp in mCategoryPlaceholders)
        {
            if(kvp.Value == null)
                continue;
            USShopCategory script = kvp.Value.GetScript<USShopCategory>();
            if (script != null)
            {
                script.SetShopCategory (null);
            }
        }
        
        
        foreach(UIWidget mWidget in mSubcategoryPlaceholders)
        {
            USShopSubcategory script = mWidget.GetScript<USShopSubcategory>();
            if (script != null)
            {
                script.SetShopCategory (null);
            }
        }

        // The render texture made in DownloadedModel3D is destroyed here, and the next preview
        // creates a new one.
        UIRenderTexture _mPreviewTexture = owner.FindWidget ("Merchandise Preview") as UIRenderTexture;
        if (_mPreviewTexture != null && _mPreviewTexture.texture != null) {
            Destroy (_mPreviewTexture.texture);
            _mPreviewTexture.texture = null;
        }
        
        // All grid widgets are removed and the grid layout is adjusted.
        UIGrid merchGrid = owner.FindWidget("MerchandiseGrid") as UIGrid;
        if(merchGrid != null)
        {
            merchGrid.DestroyAllWidgets();
            merchGrid.AdjustGrid();
        }
        
        mCurrentMerchandises = null;
        mChosenSubcategory = null;
        mChosenMerchandise = null;
        mChosenCategory = null;
        // The setter refreshes the indicator before the total is zeroed on the next line.
        mCurrentMerchandisePage = 1;
        mTotalMerchandisePage = 0;
    }
    
    void UpatePageIndicator()
    {
        UITextArea pageIndicatorTextArea = owner.FindWidget("Page") as UITextArea;
        if(pageIndicatorTextArea != null)
        {
            // Writes the page pair, e.g. "2 of 3"; both pagination buttons get the same pair and
            // each decides for itself whether to enable.
            pageIndicatorTextArea.text = string.Format("{0} of {1}",mCurrentMerchandisePage, mTotalMerchandisePage);
        }
        UIWidget mPrev = owner.FindWidget("PagePreviousBTN");
        if(mPrev != null)
        {
            USShopPaginationBtn mShop = mPrev.GetScript<USShopPaginationBtn>();
            if(mShop != null)
                mShop.SetEnable(mCurrentMerchandisePage, mTotalMerchandisePage);
        }
        UIWidget mNext = owner.FindWidget("PageNextBTN");
        if(mNext != null)
        {
            USShopPaginationBtn mShop = mNext.GetScript<USShopPaginationBtn>();
            if(mShop != null)
                mShop.SetEnable(mCurrentMerchandisePage, mTotalMerchandisePage);
        }
    }
    
    //Yaw must be clamped per item
    
    public void RotatePreviewObject(float xDeg)
    {
        // The mannequin turns freely; only non-avatar previews are clamped when the limit is on.
        if(mAvatar != null)
        {
            mAvatar.transform.Rotate(new Vector3(0, -xDeg, 0));
        }
        else if(mPreviewObj != null)
        {
			// Clamp example: with 40 degrees accumulated, a request of 20 gives 60, which is above
			// 50, so only 10 is applied and 50 is stored; from -45 a request of -10 applies -5.
			if (mImposeRotationLimit) {
				float pos = mAccumulatedRotation + xDeg;
				if (pos > mHalfRange) {
					xDeg = mHalfRange - mAccumulatedRotation;
					mAccumulatedRotation = mHalfRange;
				}
				else if (pos < -mHalfRange) {
					xDeg = -mHalfRange - mAccumulatedRotation;
					mAccumulatedRotation = -mHalfRange;
				}
				else {
					mAccumulatedRotation = pos;
				}
			}
			
            // Rotation is applied as the negated angle around y, so a positive xDeg turns the item
            // the other way.
            mPreviewObj.transform.Rotate(new Vector3(0, -xDeg, 0));
        }
    }
    
    #endregion
    
    #region IMPLEMENTATIONS
    
    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);
        // Each serialized node sets at most one string; tags must match exactly as written,
        // including "Curreny".
        if(node.TagIs("Default Category Name"))
        {
            mDefaultCategoryName = node.AsString();
        }
        else if(node.TagIs("Curreny Icon Estore"))
        {
            mEstoreCurrenyFace = node.AsString ();
        }
        else if(node.TagIs("Curreny Icon Coins"))
        {
            mCoinsCurrenyFace = node.AsString ();
        }
        else if(node.TagIs("Thumbnail Selected Face"))
        {
            mThumbnailSelectedFace = node.AsString();
        }
        else if(node.TagIs("Thumbnail Unselected Face"))
        {
            mThumbnailUnselectedFace = node.AsString();
        }
        else if(node.TagIs("Coins Buy Button"))
        {
            mCoinsBuyPrefix = node.AsString();
        }
        else if(node.TagIs("Estore Selected Face"))
        {
            mEstoreSelectedFace = node.AsString();
        }
        else if(node.TagIs("Estore Unselected Face"))
        {
            mEstoreUnselectedFace = node.AsString();
        }
        else if(node.TagIs("Estore Buy Button"))
        {
            mEstoreBuyPrefix = node.AsString();
        }
    }

    /// <summary>
    /// Last seen grid size; starting at 0 means the first update with a non-zero size triggers a
    /// refresh.
    /// </summary>
    private float mGridWidth = 0;
    private float mGridHeight = 0;
    
    #region LIFE_CYCLE
    
    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);

        UIGrid merchGrid = owner.FindWidget("MerchandiseGrid") as UIGrid;
        if(merchGrid != null)
        {
            // RefreshGrid runs only when the grid's width or height changes, not on every update.
            if(mGridWidth != merchGrid.region.calculatedWidth
               || mGridHeight != merchGrid.region.calculatedHeight)
            {
                mGridWidth = merchGrid.region.calculatedWidth;
                mGridHeight = merchGrid.region.calculatedHeight;
                RefreshGrid(merchGrid);
            }
        }
    }

    /// <summary>
    /// Empty hook for subclasses to react to thumbnail clicks.
    /// </summary>
    public virtual void OnThumbnailClicked(ShopProductItem merchandiseClicked, bool isLocked)
    {

    }
    
    public override void OnInit()
    {
        base.OnInit();
        // Marks this screen as the world shop menu state.
        mMenuId = HUDManager.MenuState.WorldShop;
    }
    
    public override void OnTopMenuChange(HUDManager.MenuState topMenu)
    {
        base.OnTopMenuChange(topMenu);
        
        // Any top menu change hides the shop and shows the HUD interface.
        owner.visible = false;
        USHUDInterface.IsVisible = true;
    }
    
    public override void OnOpen()
    {
        base.OnOpen();
        // Blur is turned on only when the shop was hidden, so a reopen while visible does not
        // enable it again.
        if(!owner.visible)
        {
            HUDManager.Instance.BackgroundBlur(true);
        }
        owner.visible = true;
        USHomeEditInterface.IsVisible = false;
        // Only the coin, guide, settings and logout HUD buttons are shown while the shop is open.
        HUDManager.Instance.CurrentVisibleButtons = HUDManager.HUDButtons.Coin
                                                        | HUDManager.HUDButtons.Guide
                                                        | HUDManager.HUDButtons.Settings
                                                        | HUDManager.HUDButtons.LogOut
                                                        ;
        HUDManager.Instance.SetEmotesBtnVisibility(true);
        HUDManager.Instance.SetPortraitBtnVisibility(false);
        HUDManager.Instance.SetMiniMapBtnVisibility(false);
        HUDManager.Instance.SetMessageCenterBtnVisibility(false);
        HUDManager.Instance.SetSubscribeBtnVisibility(false);
        HUDManager.Instance.SetInventoryBtnVisibility(true);
        HUDManager.Instance.MissionHUDVisibility(false);

        // Sends false to the "ToggleMobQuestHUD" notification while the shop is open.
        NotificationService<bool>.Notify( "ToggleMobQuestHUD", false );

        HUDManager.Instance.DisableStoreButton(true);
        HUDManager.Instance.DisableTravelButton(true);

        UIManager.Instance.InsertFrontFrameAt(USHUDInterface.Instance.owner as UIFrame, 0);
        USUserToggleDock.MinimizeDock();
    }
    
    public override void OnClose()
    {
        base.OnClose();
        // Releases the lock so a request still waiting at close does not block the next open.
        mSubCategorySwitchLocked = false;

        USHomeEditInterface.IsVisible = true;
        HUDManager.Instance.BackgroundBlur(false);

        HUDManager.Instance.SetPortraitBtnVisibility(true);
        HUDManager.Instance.SetMiniMapBtnVisibility(true);
        HUDManager.Instance.SetMessageCenterBtnVisibility(true);
        HUDManager.Instance.SetSubscribeBtnVisibility(true);
        HUDManager.Instance.DisableStoreButton(false);
        HUDManager.Instance.DisableTravelButton(false);
        HUDManager.Instance.ShowDefaultHUD();

        // Emotes, inventory and the dock are restored only when HandleInteraction returns false.
        if (!HUDManager.Instance.HandleInteraction())
        {
            HUDManager.Instance.SetEmotesBtnVisibility(true);
            HUDManager.Instance.SetInventoryBtnVisibility(true); //must toggle inventory back on if it was turned off by the world shop
            USUserToggleDock.RestoreDock();
        }
    }
    
    #endregion
    
    #endregion
}
