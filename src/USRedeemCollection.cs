/*
 * A button that redeems one collection. It keeps the collection from "CollectionData" broadcasts
 * whose index matches its serialized Index, and on click asks CollectionsManager to complete it.
 */
using UnityEngine;

public class USRedeemCollection : UIScript {
	private const int cPageSize = 9;

	private int mIndex = 0;
	private CollectionsManager.Collection mCollection = null;

	public override void OnInit() {
		NotificationService <USSelectCollectionsCategory.CollectionData>.AddListener("CollectionData", OnCollectionData);
	}

	public override void OnDestroy() {
		NotificationService <USSelectCollectionsCategory.CollectionData>.RemoveListener("CollectionData", OnCollectionData);
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos) {
		if (mCollection != null) {
			CollectionsManager.Instance.CompleteCollection(mCollection.collectionQuest.oid, OnGiftRedeemed);
		}
	}

	private void OnCollectionData(USSelectCollectionsCategory.CollectionData collectionData) {
		if (collectionData.index == mIndex) {
			mCollection = collectionData.collection;
		}
	}

	/// <summary>
	/// A null award comes from a failed or refused redemption, so only real awards are rebroadcast
	/// as "CollectionGiftRedeemed".
	/// </summary>
	private void OnGiftRedeemed(GSFQuestAwardElement award) {
		if (award != null) {
			NotificationService <GSFQuestAwardElement>.Notify("CollectionGiftRedeemed", award);
		}
	}

	public override void OnSerializeFrom(TreeNode node) {
		if (node.TagIs("Index")) {
			mIndex = node.AsInt();
		}
	}
}
