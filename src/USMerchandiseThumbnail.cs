/*
 * Manages one cell of a shop item grid. It holds a ShopProductItem and its lock state and fills
 * the cell's image, name, price, collection flag and lock overlay. SetMerchandise is the entry
 * point. Image and text can also arrive later through the "ProductImageLoaded" and
 * "ProductTextLoaded" notifications, which each thumbnail filters by reference to its own item.
 * One static mSelected is shared by every thumbnail, so selecting a cell restores the face of the
 * previous one. Lock textures are cached in static fields until CleanUp is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class USMerchandiseThumbnail : USShopUIScript
{
    /// <summary>
    /// This member-lock texture is shared by all thumbnails and filled by the first tier-lock
    /// download callback.
    /// </summary>
    private static Texture2D mLockTierTexture = null;
    /// <summary>
    /// This cache is keyed by the LockImage path read from the layout, so thumbnails with the same
    /// path reuse one downloaded texture.
    /// </summary>
    private static Dictionary<string, Texture2D> mLevelLockTextures = new Dictionary<string, Texture2D>();

    public int gridIndex = -1;

    private string mLockImage;

    private ShopProductItem mMerchandise;
    private bool mIsLocked;

    /// <summary>
    /// Because this field is static, only one thumbnail is selected at a time across all instances.
    /// </summary>
    private static USMerchandiseThumbnail mSelected;

    public ShopProductItem merchandise
    {
        get { return mMerchandise; }
    }

    public GSFOID subCategoryId
    {
        get 
        { 
			// These null-safe getters let the notification handlers and SetAsSelected run before
			// SetMerchandise has assigned an item.
			if (mMerchandise == null) { return null; }
            return mMerchandise.FkSubCategoryId; 
        }
    }

    public Texture2D image
    {
        get
        {
			if (mMerchandise == null) { return null; }
            return mMerchandise.Image2D; 
        }
    }

    public string merchandiseName
    {
        get 
		{
			if (mMerchandise == null) { return null; }
			return mMerchandise.Name; 
		}
    }

    public string collectionName
    {
        get
        {
            if (mMerchandise == null) { return null; }
            return mMerchandise.CollectionName;
        }
    }

    public GSFAsset model3D
    {
        get { return mMerchandise == null ? null : mMerchandise.Model3D; }
    }

    public long merchandisePrice
    {
        get { return mMerchandise == null ? 0 : mMerchandise.Price; }
    }

    public bool isLocked
    {
        get { return mIsLocked; }
    }

    public static USMerchandiseThumbnail currSelectedThumbnail
    {
        get { return mSelected;  }
    }

    public static int numXpLockTextures = 51;




    /// <summary>
    /// CleanUp empties both texture caches, so the next lock display downloads again. The selected
    /// thumbnail is left unchanged.
    /// </summary>
    public static void CleanUp()
    {
        mLockTierTexture = null;
        mLevelLockTextures.Clear();
    }

    public override void OnInit()
    {
        // These listeners must be removed in OnDestroy, or the notification service keeps calling
        // into a destroyed cell.
        NotificationService<ShopProductItem>.AddListener("ProductImageLoaded", OnProductImageLoaded);
        NotificationService<ShopProductItem>.AddListener("ProductTextLoaded", OnProudctTextLoaded);
    }

    public override void OnDestroy()
    {
        NotificationService<ShopProductItem>.RemoveListener("ProductImageLoaded", OnProductImageLoaded);
        NotificationService<ShopProductItem>.RemoveListener("ProductTextLoaded", OnProudctTextLoaded);
    }

    private void OnMembersOnlyClick(UIWidget widget, KeyCode key, Vector2 pos)
    {
        // A click while the banner is already showing is ignored, so the banner is not opened
        // twice.
        if (BillboardAdvertizingUIManager.Instance.visible)
        {
            return;
        }

        BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.Collection, "locked_item");
    }

    /// <summary>
    /// The merchandise argument must not be null, because its FkCurrency is read immediately. The
    /// order is: currency faces, then image, then lock overlay, then text. The text step may call
    /// SetAsSelected if this cell is already selected.
    /// </summary>
    public void SetMerchandise(ShopProductItem merchandise, bool locked, int lockLevel)
    {
        mMerchandise = merchandise;
        mIsLocked = locked;

        USShopRoot root = rootScript;
        // Items priced in "ePoints" switch the price icon and cell background to the root's eStore
        // faces. Other currencies keep the faces from the layout.
        if (merchandise.FkCurrency.Name == "ePoints")
        {
            UISubPicture priceBG = owner.FindWidget("Cost Icon 8") as UISubPicture;
            if (priceBG != null)
            {
                priceBG.SetFace(root.eStoreCurrencyFace, true);
            }

            UISubPicture bg = owner.FindWidget("Item Cell") as UISubPicture;
            if (bg != null) { bg.SetFace(root.eStoreUnselectedFace, true); }
        }

        OnProductImageLoaded(mMerchandise);
        UIWidget lockImg = owner.FindWidget("Lock");
        UIBitmapFont level = owner.FindWidget("Lock Level") as UIBitmapFont;

        // The lock widget may be a UIPicture, which uses textures, or a UISubPicture, which uses
        // faces named by level. Any other widget type gets no lock display.
        if (lockImg is UIPicture)
        {
            UIPicture lockPic = lockImg as UIPicture;
            if (locked)
            {
                // Member lock 
                if (lockLevel < 0)
                {
                    // If the shared tier texture is not cached yet, a download assigns it to this
                    // picture when it arrives. That download only happens in free play mode.
                    if (mLockTierTexture != null)
                    {
                        lockPic.texture = mLockTierTexture;
                    }
                    else
                    {
                        DownloadAndAssignTierLockImgs(lockPic);
                    }

                    // Click events are enabled here so that OnMembersOnlyClick can open the
                    // banner.
                    lockPic.eventHandling = (uint)UIWidget.EventHandling.All;

                    lockPic.AddScript<USEventListener>().onMouseClick = OnMembersOnlyClick;

                    if (level != null)
                    {
                        level.SetChars(string.Empty);
                    }
                }
                // Level lock
                else if (!string.IsNullOrEmpty(mLockImage))
                {
                    // A level lock needs mLockImage from the layout. If that string is empty and
                    // lockLevel is zero or more, the lock picture and label are left as they were.
                    if (mLevelLockTextures.ContainsKey(mLockImage))
                    {
                        lockPic.texture = mLevelLockTextures[mLockImage];
                    }
                    else
                    {
                        DownloadAndAssignLevelLockImg(lockPic);
                    }

                    lockPic.eventHandling = (uint)UIWidget.EventHandling.None;

                    // The click callback is cleared in case this widget earlier showed a member
                    // lock with a clickable banner.
                    lockPic.AddScript<USEventListener>().onMouseClick = null;

                    if (level != null)
                    {
                        // For example, a lockLevel of 5 sets the label to "Level 5".
                        level.SetChars("Level " + lockLevel);
                    }
                }
            }
            else
            {
                lockPic.texture = null;
                lockPic.eventHandling = (uint)UIWidget.EventHandling.None;
                if (level != null)
                {
                    level.SetChars(string.Empty);
                }
            }
        }
        else if (lockImg is UISubPicture)
        {
            UISubPicture lockPic = lockImg as UISubPicture;
            if (locked)
            {
                // The face name is built from the level. For example, lockLevel 3 selects "Locks3"
                // and a member lock of -1 selects "Locks-1".
                lockPic.SetFace("Locks" + lockLevel, true);
                lockPic.visible = true;
            }
            else
            {
                lockPic.visible = false;
            }
        }

        OnProudctTextLoaded(mMerchandise);
    }

    

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);

        // Clicking the selected cell, or a cell with no item, does nothing. Otherwise the root is
        // told about the click before the selection changes.
        if (mSelected != this && mMerchandise != null)
        {
            if (rootScript != null)
            {
                rootScript.OnThumbnailClicked(mMerchandise, mIsLocked);
            }
                      
            SetAsSelected();
        }
    }

    /// <summary>
    /// When a root exists, mMerchandise must be set. The details panel is "WsDetails" for items
    /// without a collection name and "WsDetailsCollection" otherwise.
    /// </summary>
    public void SetAsSelected()
    {
        USShopRoot root = rootScript;

        UIWidget widgetPanel = null;
        if (root != null)
        {
            widgetPanel = string.IsNullOrEmpty(mMerchandise.CollectionName) ? root.owner.FindWidget("WsDetails") : root.owner.FindWidget("WsDetailsCollection");
        }

        UIButton buyButton = widgetPanel != null ? widgetPanel.FindWidget("BuyBTN") as UIButton : null;
        UISubPicture priceLabel = null;
        if (buyButton != null && buyButton.children != null)
        {
            // If the buy button has several UISubPicture children, the last one becomes the price
            // icon.
            foreach (UIWidget w in buyButton.children)
            {
                if (w is UISubPicture)
                {
                    priceLabel = w as UISubPicture;
                }
            }
        }

        if(root != null)
        {
            // After the preview, the previous cell gets the unselected face for its own currency.
            // Then mSelected is moved to this cell and the selected face, buy prefix and currency
            // icon are applied. If the previous cell was this one, it simply ends up selected
            // again.
            root.PreviewMerchandise(mMerchandise, mIsLocked);
            // Make previous Thumbnail unselected
            if (mSelected != null)
            {
                string unselectedFace = root.thumbnailUnselectedFace;
                if (mSelected.merchandise.FkCurrency.Name == "ePoints")
                {
                    unselectedFace = root.eStoreUnselectedFace;
                }
                mSelected.ChangeCellFace(unselectedFace);
            }

            mSelected = this;

            // change this cell to selected
            string selectedFace = root.thumbnailSelectedFace;
            string prefix = root.coinsBuyPrefix;
            string curFace = root.CoinsCurrencyFace;
            if (mSelected.merchandise.FkCurrency.Name == "ePoints")
            {
                prefix = root.eStoreBuyPrefix;
                selectedFace = root.eStoreSelectedFace;
                curFace = root.eStoreCurrencyFace;
            }
            mSelected.ChangeCellFace(selectedFace);

            if (buyButton != null)
            {
                buyButton.prefix = prefix;
            }

            if (priceLabel != null)
            {
                priceLabel.SetFace(curFace, true);
            }
   
        }
       
    }

    private void ChangeCellFace(string faceName)
    {
        UISubPicture cell = owner.FindWidget("Item Cell") as UISubPicture;
        if (cell != null) { cell.SetFace(faceName, true); }
    }

    private void OnProductImageLoaded(ShopProductItem productItem)
    {
        // Reference equality means notifications for other items are ignored.
        if (productItem == mMerchandise)
        {
            UIPicture img = owner.FindWidget("Merchandise Img") as UIPicture;
            if (img != null) { img.texture = image; }
        }
    }

    private void OnProudctTextLoaded(ShopProductItem productItem)
    {
        
        // This fills in the name and the price as an integer string, for example 150 becomes
        // "150". The collection flag is shown only when the collection name is non-empty.
        if (productItem == mMerchandise)
        {
            UITextArea name = owner.FindWidget("Merchandise Name") as UITextArea;
            if (name != null)
            {
                if (mMerchandise == null)
                {
                    name.text = string.Empty;
                }
                else
                {
                    name.text = merchandiseName;
                }
            }

            UITextArea price = owner.FindWidget("Merchandise Price") as UITextArea;
            if (price != null)
            {
                if (mMerchandise == null)
                {
                    price.text = string.Empty;
                }
                else
                {
                    price.text = merchandisePrice.ToString();
                }
            }

            UIWidget collectionFlag = owner.FindWidget("Collections Flag");
            if (collectionFlag != null)
            {
                if (string.IsNullOrEmpty(collectionName))
                {
                    collectionFlag.visible = false;
                }
                else
                {
                    collectionFlag.visible = true;
                }
            }

            // Selection is re-run so that a selected cell whose text arrives late also refreshes
            // the details panel.
            if (mSelected == this)
            {
                SetAsSelected();
        }
    }
    }

    public override void OnHover(bool isOverWidget)
    {
        base.OnHover(isOverWidget);

        USAWCursor cursorScript = UIManager.Instance.cursor.GetScript<USAWCursor>();
        if (cursorScript != null)
        {
            if (isOverWidget)
            {
                cursorScript.SetFaces(CursorManager.interactiveOverFace, CursorManager.interactiveClickFace);
            }
            else
            {
                cursorScript.ResetFaces();
            }
        }
    }

    public void DownloadAndAssignTierLockImgs(UIPicture widget)
    {
        // Outside free play mode nothing is loaded, and the member-lock picture keeps its current
        // texture.
        if (GameSettings.isFreePlayMode)
        {
            DownloadManager.LoadAsset(USDressingAdvertizing.iconTextureName, OnTierLockTextureLoaded, typeof(Texture2D), widget);
        }
    }

    public void DownloadAndAssignLevelLockImg(UIPicture widget)
    {
        DownloadManager.LoadAsset(mLockImage, OnLevelLockTextureLoaded, typeof(Texture2D), widget);
    }

    private void OnTierLockTextureLoaded(string pPath, object pTexture, object pParam)
    {
        // The result is stored in the shared field, so later thumbnails reuse it instead of
        // downloading again.
        mLockTierTexture = pTexture as Texture2D;
        UIPicture widget = pParam as UIPicture;
        
        if(widget != null)
        {
            widget.texture = mLockTierTexture;
        }
    }

    private void OnLevelLockTextureLoaded(string pPath, object pTexture, object pParam)
    {
        Texture2D levelLock = pTexture as Texture2D;
        // The cache key is this thumbnail's mLockImage at callback time. If the key already
        // exists, the first stored texture is kept.
        if (!mLevelLockTextures.ContainsKey(mLockImage))
        {
            mLevelLockTextures.Add(mLockImage, levelLock);
        }

        UIPicture widget = pParam as UIPicture;
        if(widget != null)
        {
            widget.texture = levelLock;
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        // The LockImage tag supplies the path used for level locks. It must be read before
        // SetMerchandise for a level lock to appear.
        if (node.TagIs("LockImage"))
        {
            mLockImage = node.AsString();
        }
    }
}
