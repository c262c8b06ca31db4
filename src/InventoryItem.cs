/*
 * A basic inventory item whose properties read and write the ItemBase backing fields directly, and
 * which counts as loaded once itemTemplate is set. LoadAssets fetches the prefab and the display
 * name through DownloadManager. The prefab callbacks funnel into FinalizeAssetsLoaded, which runs
 * callbacks stored in the parameter array and hands the result back to the previous caller.
 * Add-to-scene and load notifications likewise pass along the caller chain found by
 * GetPreviousCaller. Drag and drop handlers hand the item to the world shop or trading screen when
 * either is open.
 */
using System.Collections.Generic;
using UnityEngine;
public class InventoryItem : ItemBase
{
    public InventoryItem()
    {
        mCategories = new List<ItemType>();
    }

    public override string name
    {
        get { return mName; }
        set { mName = value; }
    }

    public override List<ItemType> categories
    {
        get { return mCategories; }
        set { mCategories = value; }
    }

    public override GameObject placeableObject
    {
        get { return mPlaceableObject; }
        set { mPlaceableObject = value; }
    }

    public override GSFPlayerMazePiece playerMazePiece
    {
        get { return mPlayerMazePiece; }
        set { mPlayerMazePiece = value; }
    }

    public override GameObject itemTemplate
    {
        get { return mItemTemplate; }
        set { mItemTemplate = value; }
    }

    public override GSFPlayerItem playerItem
    {
        get { return mPlayerItem; }
        set { mPlayerItem = value; }
    }

    public override Texture2D icon
    {
        get { return mIcon; }
        set { mIcon = value; }
    }

    public override UIWidget slotWindow
    {
        get { return mSlotWindow; }
        set { mSlotWindow = value; }
    }

    public override UIPicture image
    {
        get { return mImage; }
        set { mImage = value; }
    }

    public override bool isWorn
    {
        get { return mIsWorn; }
        set { mIsWorn = value; }
    }

    public override bool notStackableDisplay
    {
        get { return mNotStackableDisplay; }
        set { mNotStackableDisplay = value; }
    }

    public override List<Transform> inactiveComponents
    {
        get { return mInactiveComponents; }
        set { mInactiveComponents = value; }
    }

    public override string OverrideName
    {
        get { return mOverrideName; }
        set { mOverrideName = value; }
    }

    /// <summary>
    /// The ERROR placeholder set by ErrorCallback also makes this true, so a later LoadAssets
    /// finalizes without loading again.
    /// </summary>
    public override bool AreAssetsLoaded
    {
        get { return itemTemplate != null; }
    }

    /// <summary>
    /// The two downloads are independent: finalization waits only on the prefab, while the name
    /// load just fills name. When the prefab path is null and no template exists, no prefab load
    /// starts and this call never reaches finalization. An already loaded item finalizes at once,
    /// synchronously.
    /// </summary>
    public override void LoadAssets(List<ItemBase> callers, params object[] parameters)
    {
        object[] newParameters = MergeParameters(callers, parameters);
        if (!AreAssetsLoaded)
        {
            if ((playerItem.prefab != null) && (itemTemplate == null))
            {
                DownloadManager.LoadAsset(playerItem.prefab, PlayerItemCallback, typeof(GameObject), newParameters, true, false, ErrorCallback);
            }
           
            if (playerItem.name != null && string.IsNullOrEmpty(name))
            {
                DownloadManager.LoadAsset(playerItem.name, NameItemCallback, typeof(TreeNode), newParameters, false, false, NameErrorCallback);
            }
            else
            {
                // With no name to fetch, the callback is called directly so that name is at least
                // the empty string.
                NameItemCallback(null, null, newParameters);
            }
        }
        else
        {
            FinalizeAssetsLoaded(newParameters, false);
        }
    }
    public override void AddToScene(bool existing, List<ItemBase> callers)
    {
        if (!AreAssetsLoaded)
        {
            // Holds existing, the success callback and the error callback in that order;
            // FinalizeAssetsLoaded looks for the callbacks at indexes 2 and 3 of the array it
            // receives.
            object[] parameters = new object[]{existing, new CallbackDelegate<object[]>(AssetsLoadedAddTOScene), new CallbackDelegate<object[]>(ErrorAssetsLoadedAddTOScene)};

            // Loading is requested from the first caller rather than from this item; with a null
            // or empty callers list, nothing is loaded or reported.
            if (callers != null && callers.Count > 0)
            {
                callers[0].LoadAssets(new List<ItemBase>(), parameters);
            }
        }
        else
        {
            // The callers list is placed first in the array handed to OnAddedToScene.
            OnAddedToScene(new object[]{callers, existing});
        }
    }

    private void AssetsLoadedAddTOScene(object[] parameters)
    {
        OnAddedToScene(parameters);
    }

    private void ErrorAssetsLoadedAddTOScene(object[] parameters)
    {
        ErrorOnAddedToScene(parameters);
    }

    public override void OnAddedToScene(params object[] parameters)
    {
        ItemBase prevCaller = GetPreviousCaller(parameters, 0);
        if (prevCaller != null)
        {
            prevCaller.OnAddedToScene(parameters);
        }

    }

    public override void ErrorOnAddedToScene(params object[] parameters)
    {
        ItemBase prevCaller = GetPreviousCaller(parameters, 0);
        if (prevCaller != null)
        {
            prevCaller.ErrorOnAddedToScene(parameters);
        }
    }

    public override void SetInactiveComponents()
    {
    }

    public override void ResetInactiveComponents()
    {
    }

    public override void OnInventoryClick(UIWidget widget)
    {
        if (USWorldShopManager.Instance.worldShopOpen)
        {
            USWorldShopManager.Instance.StartingSell("InventoryItemDropped", this);
        }
    }

    public override void OnItemMouseUp(UIWidget widget)
    {
    }

    public override void OnItemMouseDown(UIWidget widget)
    {
    }

    public override void OnItemHover(UIWidget widget)
    {
    }

    public override void OnItemDraggingOutside(UIWidget widget)
    {
        if (USWorldShopManager.Instance.worldShopOpen)
        {
            // Dragging passes a single space where a click or drop passes InventoryItemDropped.
            USWorldShopManager.Instance.StartingSell(" ", this);
        }
    }

    public override void OnItemDragInside(UIWidget widget)
    {
        if (USWorldShopManager.Instance.worldShopOpen)
        {
            USWorldShopManager.Instance.StartingSell(" ", this);
        }
    }

    public override void OnItemDragOutside(UIWidget widget)
    {
        if (USWorldShopManager.Instance.worldShopOpen)
        {
            USWorldShopManager.Instance.StartingSell(" ", this);
        }
    }

    public override void OnItemDropInside(UIWidget widget, bool fromOutside)
    {
    }

    /// <summary>
    /// Returns whether the drop is accepted. With the shop open, the item goes to selling. With
    /// trading open, it is added only if it is tradeable and has no attached items; otherwise a
    /// warning is shown and false is returned. With neither open, the drop is accepted.
    /// </summary>
    public override bool OnItemDropOutside(UIWidget widget)
    {
        if (USWorldShopManager.Instance.worldShopOpen)
        {
            USWorldShopManager.Instance.StartingSell("InventoryItemDropped", this);
            return true;
        }
        else if (TradingManager.Instance.uiOpen)
        {
            if (playerItem.item.isTradeable && (playerItem.attachedItems == null || playerItem.attachedItems.Count == 0))
            {
                return TradingManager.Instance.AddItem(this);
            }
            else
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, Localization.Instance.Get("LOC_TradingNotTradeable"));
                return false;
            }
        }
        return true;
    }

    public override void OnItemUpgrade(Upgrade upgrade)
    {
        // Always rejects the upgrade with a timed warning.
        MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Invalid drop", "LOC_Can't drop an upgrade on a non-house test ");
    }

    void PlayerItemCallback(string path, object gameObj, object param)
    {
        // A loaded object that is not a GameObject leaves the template null, so
        // FinalizeAssetsLoaded then calls neither the success callback nor OnAssetsLoaded.
        mItemTemplate = (gameObj as GameObject);
        FinalizeAssetsLoaded(param, false);
    }

    void ErrorCallback(string path, object gameObj, object param)
    {
        // The placeholder keeps AreAssetsLoaded true after a failed load, while withError still
        // sends this pass down the error path.
        mItemTemplate = new GameObject("ERROR");
        FinalizeAssetsLoaded(param, true);
    }

    void NameItemCallback(string path, object treenode, object param)
    {
        if (treenode != null && (treenode as TreeNode).children != null)
        {
            // Each child tagged Name overwrites the previous one, so the last one wins.
            foreach (TreeNode t in (treenode as TreeNode).children)
            {
                if (t.TagIs("Name"))
                {
                    name = t.AsString();
                }

            }
        }
        if (name == null) { name = string.Empty; }
    }

    void NameErrorCallback(string path, object gameObj, object param)
    {
        name = "Error";
    }

    /// <summary>
    /// Parameters that are not an object array are ignored. On success, the callback at index 2
    /// runs and OnAssetsLoaded still follows it. On error, a callback at index 3 takes the place of
    /// the ErrorOnAssetsLoaded notice by returning early.
    /// </summary>
    void FinalizeAssetsLoaded(object param, bool withError)
    {
        if (param is object[])
        {
            object[] parameters = param as object[];
            if (!withError && AreAssetsLoaded && parameters.Length > 2 && parameters[2] is CallbackDelegate<object[]>)
            {
                CallbackDelegate<object[]> callback = parameters[2] as CallbackDelegate<object[]>;
                callback(parameters);
            }
            if (withError && parameters.Length > 3 && parameters[3] is CallbackDelegate<object[]>)
            {
                CallbackDelegate<object[]> callback = parameters[3] as CallbackDelegate<object[]>;
                callback(parameters);
                return;
            }
            if (!withError && AreAssetsLoaded)
            {
                OnAssetsLoaded(parameters);
            }
            else if (withError)
            {
                // Passes the parameters on so the previous caller learns of the error.
                ErrorOnAssetsLoaded(parameters);
            }
        }
    }

    /// <summary>
    /// Passes the result one step back along the caller chain; with no previous caller the chain
    /// ends here.
    /// </summary>
    public override void OnAssetsLoaded(params object[] parameters)
    {
        ItemBase prevCaller = GetPreviousCaller(parameters, 0);
        if (prevCaller != null)
        {
            prevCaller.OnAssetsLoaded(parameters);
        }
    }

    public override void ErrorOnAssetsLoaded(params object[] parameters)
    {
        ItemBase prevCaller = GetPreviousCaller(parameters, 0);
        if (prevCaller != null)
        {
            prevCaller.ErrorOnAssetsLoaded(parameters);
        }
    }
}
