/// <summary>
/// Shows hover text for one collection item slot. Its serialized Index selects which
/// "CollectionDetails" broadcasts the instance keeps, while every gift-name broadcast is stored.
/// Hovering publishes the kept details through "ItemCollectionDetails"; leaving publishes the gift
/// sentence, or an empty string when the needed text is missing. A new gift name republishes the
/// text at once, as if not hovered. Listeners are added on init and removed on destroy.
/// </summary>
public class USCollectionItemDetails : UIScript {
	private const string cGiftText = "Complete this collection to win a {0}!";

	private int mIndex = 0;
	private string mDetails = null;
	private string mGiftName = null;

	public override void OnInit() {
		NotificationService <USSelectCollection.CollectionDetails>.AddListener("CollectionDetails", OnCollectionDetails);
		NotificationService <string>.AddListener("CollectionGiftName", OnCollectionGiftName);
	}

	public override void OnDestroy() {
		NotificationService <USSelectCollection.CollectionDetails>.RemoveListener("CollectionDetails", OnCollectionDetails);
		NotificationService <string>.RemoveListener("CollectionGiftName", OnCollectionGiftName);
	}

	public override void OnHover(bool isOverWidget) {
		if (isOverWidget && !string.IsNullOrEmpty(mDetails)) {
			EventReceiver.TriggerEvent("ItemCollectionDetails", mDetails);
		} else if (!isOverWidget && !string.IsNullOrEmpty(mGiftName)) {
			EventReceiver.TriggerEvent("ItemCollectionDetails", string.Format(cGiftText, mGiftName));
		} else {
			EventReceiver.TriggerEvent("ItemCollectionDetails", string.Empty);
		}
	}

	private void OnCollectionDetails(USSelectCollection.CollectionDetails collectionDetails) {
		if (collectionDetails.index == mIndex) {
			mDetails = collectionDetails.details;
		}
	}

	private void OnCollectionGiftName(string giftName) {
		mGiftName = giftName;
		OnHover(false);
	}

	public override void OnSerializeFrom(TreeNode node) {
		if (node.TagIs("Index")) {
			mIndex = node.AsInt();
		}
	}
}
