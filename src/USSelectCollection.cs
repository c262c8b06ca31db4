/*
 * Drives one collection slot and the detail view it opens. Each instance takes its panel number
 * from the serialized Index node and keeps the collection from any CollectionData notification
 * with that number. A click, real or forced, broadcasts CollectionSelected so that only the
 * clicked instance stays selected. It then fills the item, checkmark, image and gift events and,
 * if the collection's data isn't loaded yet, requests images and JSON text whose handlers fill the
 * view as they arrive. The Back and Redeem events are shared by every instance, so each handler
 * acts only while mSelected is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class USSelectCollection : UIScript
{
  /// <summary>
  /// Number of item panels in the detail view; items past the collection's count are hidden up to
  /// this limit.
  /// </summary>
  private const int cPageSize = 9;

  private int mIndex = 0;
  /// <summary>
  /// Pending asset callbacks; set to two per requested asset and counted down by
  /// CheckForCompletion.
  /// </summary>
  private int mLoadCount = 0;
  private bool mSelected = false;
  private CollectionsManager.Collection mCollection = null;

  private EventDelegate mBackToCollections = null;
  private EventDelegate mRedeemButtonPressed = null;

  public override void OnInit()
  {
    NotificationService<USSelectCollection>.AddListener("CollectionSelected", OnCollectionSelected);
    NotificationService<USSelectCollectionsCategory.CollectionData>.AddListener("CollectionData", OnCollectionData);

    mBackToCollections = new EventDelegate();
    mBackToCollections.eventName = "BackToCollections: Click";
    mBackToCollections.callback = OnBackToCollections;
    EventReceiver.RegisterEvent(mBackToCollections);
    mRedeemButtonPressed = new EventDelegate();
    mRedeemButtonPressed.eventName = "RedeemButtonPressed: Click";
    mRedeemButtonPressed.callback = OnRedeemButtonPressed;
    EventReceiver.RegisterEvent(mRedeemButtonPressed);
  }

  public override void OnDestroy()
  {
    if (mCollection != null)
    {
      // Clearing the flag makes the next click on a new instance request the images and text
      // again.
      mCollection.dataLoaded = false;
    }

    NotificationService<USSelectCollection>.RemoveListener("CollectionSelected", OnCollectionSelected);
    NotificationService<USSelectCollectionsCategory.CollectionData>.RemoveListener("CollectionData", OnCollectionData);

    if (mBackToCollections != null)
    {
      EventReceiver.UnregisterEvent(mBackToCollections);
    }
    if (mRedeemButtonPressed != null)
    {
      EventReceiver.UnregisterEvent(mRedeemButtonPressed);
    }
  }

  public override void  OnMouseClick(KeyCode key, Vector2 pos)
  {
    if (mCollection == null)
    {
      return;
    }
    // Every instance hears this notification, so all others clear mSelected and only this one sets
    // it.
    NotificationService<USSelectCollection>.Notify("CollectionSelected", this);

    EventReceiver.TriggerEvent("CollectionName", mCollection.name);

    List<RulePropertyParser.RuledAsset> ruledAssets = new List<RulePropertyParser.RuledAsset>();
    for (int index = 0; index < mCollection.items.Count; ++index)
    {
      int panelIndex = index + 1;
      // Panel events are 1-based, so item 0 drives CollectionItem1.
      EventReceiver.TriggerEvent("CollectionItem" + panelIndex, true);
      EventReceiver.TriggerEvent("CollectionItemCheckmark" + panelIndex, mCollection.collectedItems.Contains(mCollection.items[index].oid));
      EventReceiver.TriggerEvent("CollectionItemImage" + panelIndex, mCollection.items[index].image);
      if (!mCollection.dataLoaded)
      {
        // Items are added before the award, so an asset index equal to items.Count maps back to
        // awards[0] in the load handlers.
        ruledAssets.Add(mCollection.items[index]);
      }
      SetUpHoverText(index);
    }
    if (mCollection.awards.Count > 0)
    {
      EventReceiver.TriggerEvent("GiftItemCheckmark", mCollection.redeemed);
      if (!mCollection.dataLoaded)
      {
        // Blanks the gift text until ItemTextLoadedHandler supplies it from the award's JSON.
        EventReceiver.TriggerEvent("GiftRedemptionDetails", string.Empty);
        ruledAssets.Add(mCollection.awards[0]);
      }
      else
      {
        EventReceiver.TriggerEvent("GiftRedemptionDetails", mCollection.awards[0].text);
      }
      SetUpDefaultHoverText();
      EventReceiver.TriggerEvent("CollectionGiftImage", mCollection.awards[0].image);
    }
    if (!mCollection.dataLoaded)
    {
      // One image and one text callback is counted per asset, each calling CheckForCompletion
      // once; 3 items plus an award gives 8, so dataLoaded is set only after the eighth callback.
      mLoadCount = ruledAssets.Count * 2;
      RulePropertyParser.PopulateRuledAssets(ruledAssets,
                                             new RulePropertyParser.PopulateImageCallback(ItemImageLoadedHandler),
                                             new RulePropertyParser.PopulateJsonCallback(ItemTextLoadedHandler), false);
    }

    for (int index = mCollection.items.Count; index < cPageSize; ++index)
    {
      EventReceiver.TriggerEvent("CollectionItem" + (index + 1), false);
    }

    // A redeemed collection is always shown as completed, even if its completed flag is false.
    bool completed = mCollection.completed || mCollection.redeemed;
    bool redeemed = mCollection.redeemed;

    EventReceiver.TriggerEvent("CollectionGiftHeading", completed);
    EventReceiver.TriggerEvent("GiftRedemptionDetails", completed && !redeemed);
    EventReceiver.TriggerEvent("GiftItemCheckmark", redeemed);
    if (redeemed)
    {
      EventReceiver.TriggerEvent("RedeemButton", false);
    }
    else
    {
      EventReceiver.TriggerEvent("RedeemButton", true);
      if (completed)
      {
        // The redeem button is shown for every unredeemed collection but enabled only once it is
        // complete.
        EventReceiver.TriggerEvent("RedeemButtonEnabled");
      }
      else
      {
        EventReceiver.TriggerEvent("RedeemButtonDisabled");
      }
    }

    EventReceiver.TriggerEvent("AllCollections", false);
    EventReceiver.TriggerEvent("CollectionDetails", true);
  }

  private void OnCollectionSelected(USSelectCollection sender)
  {
    mSelected = (sender == this);
  }

  private void OnCollectionData(USSelectCollectionsCategory.CollectionData collectionData)
  {
    // collectionData.index is the 1-based panel number sent by USSelectCollectionsCategory,
    // matched against the serialized Index.
    if (collectionData.index == mIndex)
    {
      mCollection = collectionData.collection;
      if (collectionData.force)
      {
        // A forced notification opens this collection's details at once, as if the slot had been
        // clicked.
        OnMouseClick(KeyCode.None, Vector2.zero);
      }
    }
  }

  private void ItemImageLoadedHandler(int index, Texture2D image)
  {
    // Indexes past the item list refer to awards; with 3 items, index 3 sets awards[0].
    if (index < mCollection.items.Count)
    {
      mCollection.items[index].image = image;
      EventReceiver.TriggerEvent("CollectionItemImage" + (index + 1), image);
    }
    else
    {
      mCollection.awards[index - mCollection.items.Count].image = image;
      EventReceiver.TriggerEvent("CollectionGiftImage", image);
    }
    CheckForCompletion();
  }

  private void ItemTextLoadedHandler(int index, TreeNode treeNode)
  {
    if (treeNode != null)
    {
      if (treeNode.children != null)
      {
        foreach (TreeNode child in treeNode.children)
        {
          // Item text comes from the Item_Location child and the award's name from the Name child;
          // any other child is skipped.
          if ((index >= 0) && (index < mCollection.items.Count) && child.TagIs("Item_Location"))
          {
            mCollection.items[index].text = child.AsString();
            SetUpHoverText(index);
          }
          else if ((index >= mCollection.items.Count) && (mCollection.awards.Count > 0) && child.TagIs("Name"))
          {
            mCollection.awards[0].text = child.AsString();
            EventReceiver.TriggerEvent("GiftRedemptionDetails", mCollection.awards[0].text);
            EventReceiver.TriggerEvent("GiftItemCheckmark", mCollection.redeemed);
            SetUpDefaultHoverText();
          }
        }
      }
      else
      {
        // A node without children is logged as empty and a null node as bad, yet both still count
        // toward completion below.
        if ((index >= 0) && (index < mCollection.items.Count))
        {
          Debugger.LogWarning("Empty JSON file for collection item " + mCollection.items[index].oid);
        }
        else if (mCollection.awards.Count > 0)
        {
          Debugger.LogWarning("Empty JSON file for collection item " + mCollection.awards[0].oid);
        }
        else
        {
          Debugger.LogWarning("Empty JSON file for collection item");
        }
      }
    }
    else
    {
      if ((index >= 0) && (index < mCollection.items.Count))
      {
        Debugger.LogWarning("Bad JSON file for collection item " + mCollection.items[index].oid);
      }
      else if (mCollection.awards.Count > 0)
      {
        Debugger.LogWarning("Bad JSON file for collection item " + mCollection.awards[0].oid);
      }
      else
      {
        Debugger.LogWarning("Bad JSON file for collection item");
      }
    }
    CheckForCompletion();
  }

  private void SetUpHoverText(int index)
  {
    CollectionDetails collectionDetails = new CollectionDetails();
    // Converts the 0-based item index to the 1-based panel number that listeners use.
    collectionDetails.index = index + 1;
    collectionDetails.details = mCollection.items[index].text;

    NotificationService<CollectionDetails>.Notify("CollectionDetails", collectionDetails);
  }

  private void SetUpDefaultHoverText()
  {
    NotificationService<string>.Notify("CollectionGiftName", mCollection.awards[0].text);
  }

  private void CheckForCompletion()
  {
    // Decrements before comparing, so the flag is set on the callback that brings the count from 1
    // to 0.
    if (--mLoadCount == 0)
    {
      mCollection.dataLoaded = true;
    }
  }

  private void OnBackToCollections(object param)
  {
    if (mSelected)
    {
      EventReceiver.TriggerEvent("AllCollections", true);
      EventReceiver.TriggerEvent("CollectionDetails", false);
    }
  }

  private void OnRedeemButtonPressed(object param)
  {
    if (mSelected && (mCollection != null))
    {
      // The result comes back through OnGiftRedeemed, which updates this view and rebroadcasts the
      // award.
      CollectionsManager.Instance.CompleteCollection(mCollection.collectionQuest.oid, OnGiftRedeemed);
    }
  }

  private void OnGiftRedeemed(GSFQuestAwardElement award)
  {
    // A null award leaves the checkmark and button as they were.
    if (award != null)
    {
      EventReceiver.TriggerEvent("GiftItemCheckmark", true);
      EventReceiver.TriggerEvent("RedeemButton", false);

      // USSelectCollectionsCategory listens for this to refresh its list and deliver the gift.
      NotificationService<GSFQuestAwardElement>.Notify("CollectionGiftRedeemed", award);
    }
  }

  public override void OnSerializeFrom(TreeNode node)
  {
    if (node.TagIs("Index"))
    {
      mIndex = node.AsInt();
    }
  }

  public struct CollectionDetails
  {
    public int index;
    public string details;
  }
}
