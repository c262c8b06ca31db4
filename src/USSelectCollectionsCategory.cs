/*
 * Lists one category's collections on pages of eight panels and handles redeeming their gifts.
 * Setting category rebuilds and sorts the list from CollectionsManager and resets to page 1. The
 * script must sit on a UIButton; clicking it swaps its normal and selected buttons, tells the
 * other categories to revert, and redraws the current page, sending a CollectionData notification
 * for each panel to the USSelectCollection slots. Several categories register the same page and
 * redeem events, so each handler runs only while this instance's selected button is visible. A
 * redeemed gift either opens an avatar naming dialog, which then registers the avatar and shows
 * the gifts, or records an awarded item and reloads the inventory.
 */
using System.Collections.Generic;
using UnityEngine;

public class USSelectCollectionsCategory : UIScript
{
  private const int cPageSize = 8;

  private int mCurrentPage;
  private int mPageCount;
  private string mCategory;
  private UIButton mNormalButton = null;
  private UIButton mSelectedButton = null;
  private EventDelegate mPreviousPage = null;
  private EventDelegate mNextPage = null;
  private EventDelegate mRedeemGift;
  private List<CollectionsManager.Collection> mCollections = new List<CollectionsManager.Collection>();
  private GSFPlayerItem mAvatarGiftItem;
  
  public string category
  {
    get { return mCategory; }
    set
    {
      mCategory = value;
      UpdateList();
    }
  }

  public UIButton selectedButton
  {
    get { return mSelectedButton; }
    set { mSelectedButton = value; }
  }

  public override void OnInit()
  {
    // Listeners and events are registered only for a UIButton owner; any other owner is logged and
    // the script destroys itself.
    if (owner is UIButton)
    {
      mNormalButton = (UIButton)owner;
      NotificationService<UIButton>.AddListener("CategorySelected", OnCategorySelected);
      NotificationService<GSFQuestAwardElement>.AddListener("CollectionGiftRedeemed", OnGiftRedeemed);
      NotificationService<GSFPlayerItem>.AddListener("GiftItemAwarded", SaveGiftItem);
      mPreviousPage = new EventDelegate();
      mPreviousPage.eventName = "PreviousCollectionsPage: Click";
      mPreviousPage.callback = OnPreviousPage;
      EventReceiver.RegisterEvent(mPreviousPage);
      mNextPage = new EventDelegate();
      mNextPage.eventName = "NextCollectionsPage: Click";
      mNextPage.callback = OnNextPage;
      EventReceiver.RegisterEvent(mNextPage);
      mRedeemGift = new EventDelegate();
      mRedeemGift.eventName = "GiftButtonPressed: Click";
      mRedeemGift.callback = OnRedeemGift;
      EventReceiver.RegisterEvent(mRedeemGift);
    }
    else
    {
      Debugger.LogWarning("Script USSelectCollectionsCategory must be attached to UIButton");
      DestroySelf();
    }
  }

  public override void OnDestroy()
  {
    NotificationService<UIButton>.RemoveListener("CategorySelected", OnCategorySelected);
    NotificationService<GSFQuestAwardElement>.RemoveListener("CollectionGiftRedeemed", OnGiftRedeemed);
    NotificationService<GSFPlayerItem>.RemoveListener("GiftItemAwarded", SaveGiftItem);

    if (mPreviousPage != null)
    {
      EventReceiver.UnregisterEvent(mPreviousPage);
    }
    if (mNextPage != null)
    {
      EventReceiver.UnregisterEvent(mNextPage);
    }
    if (mRedeemGift != null)
    {
      EventReceiver.UnregisterEvent(mRedeemGift);
    }
  }

  public override void OnMouseClick(KeyCode key, Vector2 pos)
  {
    if (mNormalButton != null && mSelectedButton != null)
    {
      mNormalButton.visible = false;
      mSelectedButton.visible = true;
      NotificationService<UIButton>.Notify("CategorySelected", mNormalButton);
    }
    EventReceiver.TriggerEvent("AllCollections", true);
    EventReceiver.TriggerEvent("CollectionDetails", false);

    // Jumps to the collection the journal points at, as long as CollectionsManager knows that id.
    if ((JournalManager.Instance.collectionId != null) && CollectionsManager.Instance.collections.ContainsKey(JournalManager.Instance.collectionId))
    {
      CollectionsManager.Collection collection = CollectionsManager.Instance.collections[JournalManager.Instance.collectionId];
      int index = mCollections.IndexOf(collection);
      // Turns the list position into a page and panel; position 10 gives page 2 and panel 3, and
      // the forced notification opens that slot.
      mCurrentPage = (index / cPageSize) + 1;

      CollectionData collectionData = new CollectionData();
      collectionData.index = (index % cPageSize) + 1;
      collectionData.collection = collection;
      collectionData.force = true;
      NotificationService<CollectionData>.Notify("CollectionData", collectionData);
    }

    DisplayCollections();
  }

  private void OnCategorySelected(UIButton sender)
  {
    // Another category was clicked, so this one shows its normal button again.
    if (sender != mNormalButton && mSelectedButton != null)
    {
      mNormalButton.visible = true;
      mSelectedButton.visible = false;
    }
  }

  private void OnGiftRedeemed(GSFQuestAwardElement award)
  {
    // Only the visible category reacts, since a redeem on any panel or detail view notifies every
    // category.
    if (mSelectedButton != null && mSelectedButton.visible)
    {
      UpdateList();
      DisplayCollections();

      if ((award != null) && (award.playerAvatar != null))
      {
        // The award travels as callData, and AvatarHandler reads the avatar back out of it once a
        // name is entered.
        JournalManager.Instance.nameAvatarDlg = new NameAvatar("root uiwidget Journal_Layout", string.Empty, AvatarHandler, award);
      }
      else if ((award != null) && (award.playerItem != null) && (award.playerItem.item != null))
      {
        InventoryManager.Instance.ItemAwarded(award.playerItem.oid, award.playerItem.item.oid, AwardHandler, null);
      }
    }
  }

  private void SaveGiftItem(GSFPlayerItem gift)
  {
    mAvatarGiftItem = gift;
  }

  /// <summary>
  /// Called by the NameAvatar dialog with the entered name; it clears the dialog reference before
  /// using the award.
  /// </summary>
  protected virtual void AvatarHandler(string avatarName, object callData)
  {
    GSFQuestAwardElement award = (GSFQuestAwardElement)callData;
    GSFPlayerAvatar avatar = award.playerAvatar;

    JournalManager.Instance.nameAvatarDlg = null;
    avatar.name = avatarName;

    AvatarManager.Instance.AddAvatar(avatar, null);
    AvatarManager.Instance.LoadAvatarAssets(avatar, AvatarAssetsHandler, null);

    // Sends the new name to the service; failures are logged by RenameAvatarErrorHandler, and no
    // success callback is passed.
    CollectionsManager.Instance.UserServiceCall(23, new GSFUpdateAvatarNameSvc.GSFRequest(avatarName, avatar.oid), null, RenameAvatarErrorHandler, 0);

    List<GSFPlayerItem> gifts = new List<GSFPlayerItem>();
    if (award.playerItem != null)
    {
      // Uses the inventory's existing item or builds one, only to find the filter type of the
      // inventory to reload.
      ItemBase item = InventoryManager.Instance.GetItemById(award.playerItem.oid);
      if (item == null)
      {
        item = InventoryManager.Instance.BuildGSFItem(award.playerItem, true);
      }
      ItemFilterType itemFilterType = InventoryManager.Instance.GetItemFilterType(item);
      InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, itemFilterType, false);
      gifts.Add(award.playerItem);
    }
    // Adds any item saved earlier from a GiftItemAwarded notification to the gifts dialog.
    if (mAvatarGiftItem != null)
    {
      gifts.Add(mAvatarGiftItem);
    }
    JournalManager.Instance.avatarGiftsDlg = new AvatarGifts(string.Empty, gifts, CloseGiftsHandler);
  }

  private void AvatarAssetsHandler(List<AvatarAssets> avatarAssets, object param)
  {
    JournalPetsServices.Instance.RefreshZingList(true);
  }

  private void RenameAvatarErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
  {
    Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
  }

  private void CloseGiftsHandler()
  {
    JournalManager.Instance.avatarGiftsDlg = null;
  }

  private void AwardHandler(GSFPlayerItem playerItem, object callData)
  {
    // A null player item falls back to the AvatarItem filter for the inventory reload.
    ItemBase item = (playerItem != null) ? InventoryManager.Instance.BuildGSFItem(playerItem, true) : null;
    ItemFilterType itemFilterType = (item != null) ? InventoryManager.Instance.GetItemFilterType(item) : ItemFilterType.AvatarItem;

    InventoryManager.Instance.GetInventory(OnInventoryLoaded, itemFilterType, false);
  }

  private void OnInventoryLoaded(List<List<ItemBase>> items)
  {
    USPopulateInventoryGrid.Instance.OnInventoryLoaded(items);
  }

  private void OnPreviousPage(object param)
  {
    if (mSelectedButton != null && mSelectedButton.visible)
    {
      if (mCurrentPage > 1)
      {
        mCurrentPage--;
        DisplayCollections();
      }
    }
  }

  private void OnNextPage(object param)
  {
    if (mSelectedButton != null && mSelectedButton.visible)
    {
      if (mCurrentPage < mPageCount)
      {
        mCurrentPage++;
        DisplayCollections();
      }
    }
  }

  private void OnRedeemGift(object param)
  {
    if (mSelectedButton != null && mSelectedButton.visible && param is string)
    {
      string panelNumber = (string)param;
      int panelIndex = 0;
      // Accepts only a numeric panel number from 1 to cPageSize; anything else is ignored.
      if (int.TryParse(panelNumber, out panelIndex) && (panelIndex >= 1) && (panelIndex <= cPageSize))
      {
        // Maps page and panel to a list position; panel 3 on page 2 gives (1 * 8) + 3 - 1 = 10.
        int index = ((mCurrentPage - 1) * cPageSize) + panelIndex - 1;
        CollectionsManager.Instance.CompleteCollection(mCollections[index].collectionQuest.oid, OnGiftRedeemed);
      }
    }
  }

  private void UpdateList()
  {
    mCollections.Clear();
    foreach (CollectionsManager.Collection collection in CollectionsManager.Instance.collections.Values)
    {
      if (collection.category == mCategory)
      {
        mCollections.Add(collection);
      }
    }
    mCollections.Sort(CompareCollections);

    mCurrentPage = 1;
    // Rounds up; 17 collections make 3 pages and 16 make 2, while an empty category has 0 pages.
    mPageCount = (mCollections.Count + cPageSize - 1) / cPageSize;
  }

  /// <summary>
  /// Completed collections sort first, then redeemed ones, and ties fall back to ordering by name.
  /// </summary>
  private int CompareCollections(CollectionsManager.Collection collection1, CollectionsManager.Collection collection2)
  {
    int result = 0;
    if (collection1.completed && !collection2.completed)
    {
      result = -1;
    }
    else if (!collection1.completed && collection2.completed)
    {
      result = 1;
    }
    else if (collection1.redeemed && !collection2.redeemed)
    {
      result = -1;
    }
    else if (!collection1.redeemed && collection2.redeemed)
    {
      result = 1;
    }
    else
    {
      result = collection1.name.CompareTo(collection2.name);
    }

    return result;
  }

  private void DisplayCollections()
  {
    int panelIndex = 1;
    int startIndex = (mCurrentPage - 1) * cPageSize;
    // The last page may be partial; with 17 collections page 3 covers position 16 only, and panels
    // 2 to 8 are hidden below.
    int stopCount = System.Math.Min(mCurrentPage * cPageSize, mCollections.Count);
    for (int index = startIndex; index < stopCount; ++index)
    {
      CollectionsManager.Collection collection = mCollections[index];

      EventReceiver.TriggerEvent("CollectionPanel" + panelIndex, true);
      EventReceiver.TriggerEvent("CollectionNumber" + panelIndex, collection.collectedItemsCount + "/" + collection.itemsCount);
      EventReceiver.TriggerEvent("CollectionName" + panelIndex, collection.name);
      bool completed = collection.completed || collection.redeemed;
      bool redeemed = collection.redeemed;
      EventReceiver.TriggerEvent("CollectionCheckmark" + panelIndex, completed);
      EventReceiver.TriggerEvent("IncompletePanel" + panelIndex, !completed);
      EventReceiver.TriggerEvent("CompletePanel" + panelIndex, completed);
      EventReceiver.TriggerEvent("RedeemButton" + panelIndex, completed && !redeemed);

      CollectionData collectionData = new CollectionData();
      collectionData.index = panelIndex;
      collectionData.collection = collection;
      collectionData.force = false;
      // force is false here, so slots only store the collection and wait for a click.
      NotificationService<CollectionData>.Notify("CollectionData", collectionData);

      panelIndex++;
    }
    for (; panelIndex <= cPageSize; ++panelIndex)
    {
      EventReceiver.TriggerEvent("CollectionPanel" + panelIndex, false);
    }

    // Paging controls appear only when the category has more than one page.
    EventReceiver.TriggerEvent("CollectionsPaging", mCollections.Count > cPageSize);
    if (mCurrentPage > 1)
    {
      EventReceiver.TriggerEvent("PreviousCollectionsPageEnabled");
    }
    else
    {
      EventReceiver.TriggerEvent("PreviousCollectionsPageDisabled");
    }
    if (mCurrentPage < mPageCount)
    {
      EventReceiver.TriggerEvent("NextCollectionsPageEnabled");
    }
    else
    {
      EventReceiver.TriggerEvent("NextCollectionsPageDisabled");
    }
    EventReceiver.TriggerEvent("CollectionPageNumber", "Page " + mCurrentPage + " of " + mPageCount);
  }

  public struct CollectionData
  {
    public int index;
    public CollectionsManager.Collection collection;
    public bool force;
  }
}
