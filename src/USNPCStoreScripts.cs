/*
 * Forwards mouse releases in the store to USNPCStoreManager, either buying the selected item or
 * selecting a card.
 */
using UnityEngine;

public class USNPCStoreBuyItem : UIScript {
	public override void OnMouseButton(KeyCode key, UnityEngine.Vector2 pos, bool isDown) {
		if (!isDown)
			USNPCStoreManager.Instance.BuySelectedItem();
	}
}

public class USNPCStoreClickedItem : UIScript {
	int mId = 0;

	public override void OnMouseButton(KeyCode key, UnityEngine.Vector2 pos, bool isDown) {
		if (!isDown) {
			USNPCStoreManager.Instance.ClickedCard(mId);
		}
	}
	public override void OnSerializeFrom(TreeNode node) {
		if (node.TagIs("Id")) {
			// Id tags count from 1 while slots count from 0, so Id 3 selects slot 2.
			mId = node.AsInt() - 1;
		}
	}
}
