/*
 * Clicking broadcasts a UIQuestDetails object on "ShowMobUIDetails", built from the serialized
 * Show and QuestType nodes. The same instance is sent on every click.
 */
using System;
using UnityEngine;

public class USToggleMobDetails : UIScript {
	
	public class UIQuestDetails {
		public bool show;
		public QuestType questType = QuestType.Mobquest;
	}
	 
	UIQuestDetails mDetails = new UIQuestDetails();
	
	public USToggleMobDetails() {}
	
    public override void OnMouseClick(KeyCode key, Vector2 pos) {
        NotificationService<UIQuestDetails>.Notify("ShowMobUIDetails", mDetails);		
		
	}
	
	public override void OnSerializeFrom(TreeNode node) {
		if (node.TagIs("Show")) {
			mDetails.show = node.AsBool();
		}
		if (node.TagIs("QuestType")) {
			// Enum.Parse is case-sensitive and throws on a name that QuestType lacks. Without this
			// node the type stays Mobquest.
			mDetails.questType = (QuestType)Enum.Parse(typeof(QuestType), node.AsString());
		}
	}
}
