/*
 * Shows the reward screen at the end of the active multiplayer quest. OnPostInit sorts each award
 * into money, experience, points, eStore or a gift, and starts an icon download for each stat
 * award, which OnStatIconloaded later places into the named picture. It then shows either
 * "ContainerNoReward" or "ContainerRewards" with its texts, medal, bonus row and slot layout. Each
 * path wires its container's first button to OnExit through eventDelegate, passing true for no
 * reward and false otherwise. OnExit closes the screen, then either hands off to a gift screen or
 * calls EndQuest, which clears the quest and, when allowed, starts the reward sequence.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class USMultiplayerRewardRoot : UIScript {

	MultiplayerQuest quest;
	Texture2D npcTexture;
	/// <summary>
	/// Holds an award whose OID maps to no stat type; if there are several, the last one is kept.
	/// OnExit checks it to decide whether a gift screen follows.
	/// </summary>
	GSFQuestAwardElement mGiftAward;

	List<string> texturePaths = new List<string>();

	EventDelegate eventDelegate = new EventDelegate();

	/// <summary>
	/// Original positions of the three reward slot parents. Each is captured while still zero and
	/// then used to re-space the slots when some rewards are missing.
	/// </summary>
	private Vector2 mAwardPosition1 = Vector2.zero;
	private Vector2 mAwardPosition2 = Vector2.zero;
	private Vector2 mAwardPosition3 = Vector2.zero;

	public USMultiplayerRewardRoot()
	{

	}

	public override void OnPostInit(UIWidget widge)
	{
		
		quest = QuestManager.Instance.GetActiveQuest (QuestType.Multiplayer) as MultiplayerQuest;

		if( quest == null )
		{
			Debugger.LogError( "Failed to get active multiplayer quest " );
			return;
		}

		// Unlike the message screen, the player is not paused here.
		HUDManager.Instance.ToggleMultiplayerReward(true);
		UIFrame myFrame = owner as UIFrame;

		if (myFrame != null) 
		{
			UIWidget  award = myFrame.FindWidget ("ContainerRewards");
			QuestManager.Instance.displayingAward = true;
			
			int money = -1;
			int experience = -1;
			int points = -1;
			int estore = -1;
			string medalLevelGained = null;
			mGiftAward = null; // initialize our Gift
			
			foreach(GSFQuestAwardElement awardElement in quest.awardSet)
			{
				// widgetName stays empty for gifts and for stat types outside the switch, so no
				// icon is loaded for them.
				string widgetName = string.Empty;
				object statType = PlayerStatsUpdater.Instance.GetStatTypeFromOID(awardElement.oid);
				if( null != statType )
				{
					GSFPlayerStatsType.GSFValue statValue = (GSFPlayerStatsType.GSFValue)((int)statType);

					switch (statValue)
					{
					case GSFPlayerStatsType.GSFValue.MONEY:

						widgetName = "Reward 3 Icon";
						money = awardElement.delta;
						// The money award's first rule attribute, when present, is the medal
						// level, which later picks the medal face and text.
						if ((awardElement.ruleAttributes != null) && (awardElement.ruleAttributes.Count > 0)) {
							// now also has award level
							medalLevelGained = awardElement.ruleAttributes[0];
							Debugger.LogComment("awardlevel is " + medalLevelGained);
						}

						break;
					case GSFPlayerStatsType.GSFValue.EXPERIENCE:
						widgetName = "XP Big Icon";
						experience = awardElement.delta;
						
						break;
					case GSFPlayerStatsType.GSFValue.POINTS:
						widgetName = "SP Big Icon";
						points = awardElement.delta;
						break;
						
					case GSFPlayerStatsType.GSFValue.ESTORE:
						widgetName = "Bonus Icon";
						estore = awardElement.delta;
						break;
					}
				} else { // judge non stat related awards as gift
					mGiftAward = awardElement;
				}

				if (widgetName != string.Empty) {
					List<GSFAsset> assets;
					bool foundImage = false;
					// The widget name is passed as the load parameter so OnStatIconloaded can
					// place the texture. An award with no "Images" entry, or with only skipped
					// groups, is logged as an error.
					if (awardElement.asset.assetMap.TryGetValue("Images", out assets) && assets.Count > 0) {

						for (int i=0; (i < assets.Count) && !foundImage; i++) {

							// Skips inventory and wheel icons. A match triggers a load of
							// assets[i], and only one image is loaded per award.
							if (assets[i].groupName != "Inventory Icon" && assets[i].groupName != "Wheel Icon") {

								DownloadManager.LoadAsset(assets[i], OnStatIconloaded, typeof(Texture2D), widgetName, false);
								foundImage = true;
							}
						}
					}
					if (!foundImage)
						Debugger.LogError("Multi-player quest - no image file for award " + awardElement.oid);
				}
			}

			// An eStore award alone does not count as a reward, so the no-reward container is
			// shown and the method returns before the reward layout; a stored gift is still
			// offered on exit.
			if (experience == -1 && points == -1 && money == -1) 
			{			
				UIFrame myFrame2 = owner as UIFrame;
				if (myFrame2 != null) 
				{
					UIWidget noReward = myFrame2.FindWidget ("ContainerNoReward");
					UIWidget rewards = myFrame2.FindWidget ("ContainerRewards");
					noReward.visible = true;
					rewards.visible = false;
					if (npcTexture == null)
					{
						UIPicture picture = noReward.FindWidget ("NPC Placeholder", true) as UIPicture;
						if (picture != null) {
							if (quest.UIImage != string.Empty)
								picture.LoadTexture (quest.UIImage, null, null);
						}
					}
					
					UITextArea title = noReward.FindWidget("Event Name", true) as UITextArea;
					if (title != null)
					{
						title.text = quest.jsonData.FindChild ("Task_Title").AsString();
					}
					
					UITextArea description = noReward.FindWidget("Event Description", true) as UITextArea;
					if (description != null)
					{
						description.text = quest.jsonData.FindChild ("Task_Incomplete2").AsString();
					}
					
					UIButton button = FindButton(noReward);
					if (button != null) 
					{

						USEventDispatcher dispatcher = button.AddScript<USEventDispatcher>();
						TreeNode node = new TreeNode("Event", "CosmicCrystalsReward");
						dispatcher.OnSerializeFrom(node);
						
						eventDelegate.eventName = "CosmicCrystalsReward: Click";
						eventDelegate.callback = OnExit;
						// true reaches EndQuest when no gift is pending, and there it skips the
						// reward sequence.
						eventDelegate.param = true;
						
						EventReceiver.RegisterEvent(eventDelegate);
						
					}
				}
				return;
			}
			UIFrame myFrame3 = owner as UIFrame;
			if (myFrame3 != null) 
			{
				UIWidget noReward = myFrame3.FindWidget ("ContainerNoReward");
				UIWidget rewards = myFrame3.FindWidget ("ContainerRewards");
				noReward.visible = false;
				rewards.visible = true;
			}	

			// From here the rewards container is shown. medalAward, medalIcon and the three reward
			// texts' parents are dereferenced without null checks, so the layout needs them.
			UITextArea medalAward = award.FindWidget ("Medal Award", true) as UITextArea;
			medalAward.text = (medalLevelGained == null) ? string.Empty : medalLevelGained + "!";
			UISubPicture medalIcon = (award.FindWidget("Bronze Medal", true) as UISubPicture);
			// For a level string L the face becomes "Icon Medal" + L and the text L + "!"; with no
			// level, the smiley face and "Boom!" are shown instead.
			if (medalLevelGained != null) {
				string picture = "Icon Medal" + medalLevelGained;
				medalIcon.visible = true;
				medalIcon.SetFace (picture, true);
			} else {
				// if there isnt a medal level
				string picture = "Icon DroneSmiley";
				medalIcon.visible = true;
				medalIcon.SetFace (picture, true);
				medalAward.text = "Boom!";
			}
				
			
			
			UITextArea awardTitle = award.FindWidget("Event Name", true) as UITextArea;
			if (awardTitle != null)
			{
				awardTitle.text = quest.jsonData.FindChild ("Task_Title").AsString();
			}
			
			UITextArea awardDescription = award.FindWidget("Event Description", true) as UITextArea;
			if (awardDescription != null)
			{
				awardDescription.text = quest.jsonData.FindChild ("Task_Complete2").AsString();
			}
			
			// Slot 1 (moneyText) shows experience, slot 2 (experienceText) shows points and slot 3
			// (pointsText) shows money; the layout below hides slot 1 or 2 when its award is
			// missing.
			UITextArea moneyText = award.FindWidget("Reward 1 Text", true) as UITextArea;
			if (moneyText != null)
			{
				moneyText.text = experience.ToString();
			}
			if (mAwardPosition1 == Vector2.zero) {
				mAwardPosition1 = moneyText.parent.position;
			}
			
			UITextArea experienceText = award.FindWidget("Reward 2 Text", true) as UITextArea;
			if (experienceText != null)
			{
				experienceText.text = points.ToString();
			}
			if (mAwardPosition2 == Vector2.zero) {
				mAwardPosition2 = experienceText.parent.position;
			}
			
			UITextArea pointsText = award.FindWidget ("Reward 3 Text", true) as UITextArea;
			if (pointsText != null) {
				pointsText.text = money.ToString ();
			}
			if (mAwardPosition3 == Vector2.zero) {
				mAwardPosition3 = pointsText.parent.position;
			}


			// Example with slots at x = 100, 400 and 700: a third of the 1–2 gap is 100. Missing
			// experience moves slot 2 to 200 and slot 3 to 600; missing points moves slot 1 to 200
			// and slot 3 to 600. With both missing, slot 3 alone moves to 400.
			if (experience == -1 && points == -1) 
			{
				pointsText.parent.position = mAwardPosition2;
				experienceText.parent.visible = false;
				moneyText.parent.visible = false;
			} else if (experience == -1) {
				pointsText.parent.position = mAwardPosition3 - (((mAwardPosition2 - mAwardPosition1) / 3));
				experienceText.parent.position = mAwardPosition1 + ((mAwardPosition2 - mAwardPosition1) / 3);
				moneyText.parent.visible = false;
			} else if (points == -1) {
				pointsText.parent.position = mAwardPosition3 - (((mAwardPosition2 - mAwardPosition1) / 3));
				moneyText.parent.position = mAwardPosition1 + ((mAwardPosition2 - mAwardPosition1) / 3);
				experienceText.parent.visible = false;
			}

			if (npcTexture == null)
			{
				UIPicture picture = award.FindWidget ("NPC Placeholder", true) as UIPicture;
				if (picture != null) {
					if (quest.UIImage != string.Empty)
						picture.LoadTexture (quest.UIImage, null, null);
				}
			}

			UIWidget bonusContainer = award.FindWidget("Bonus Item", true);
			UIWidget bonusIcon	= award.FindWidget("Bonus Icon", true);
			UIWidget bonusQty	= award.FindWidget("Bonus Qty", true);
			UITextArea estoreText = award.FindWidget("Bonus Text", true) as UITextArea;

			// The bonus row is changed only if all four widgets exist; it is hidden when no eStore
			// award was found, and otherwise shows the eStore delta.
			if (bonusContainer != null && estoreText != null && bonusQty != null && bonusIcon != null)
			{
				if (estore == -1) {
					bonusContainer.visible = false;
					bonusIcon.visible = false;
					estoreText.visible = false;
					bonusQty.visible = false;
				} else {
					bonusContainer.visible = true;
					bonusIcon.visible = true;
					estoreText.visible = true;
					bonusQty.visible = true;

					estoreText.text = estore.ToString();
				}
			}

			
		}
		
		// Registers the rewards button's click with param false, so EndQuest starts the reward
		// sequence unless a gift comes first.
		UIFrame myFrame5 = owner as UIFrame;
		if (myFrame5 != null) 
		{
			UIWidget  rewards = myFrame5.FindWidget ("ContainerRewards");
			UIButton button = FindButton(rewards);
			if (button != null)
			{
				USEventDispatcher dispatcher = button.AddScript<USEventDispatcher>();
				TreeNode node = new TreeNode("Event", "CosmicCrystalsReward");
				dispatcher.OnSerializeFrom(node);

				eventDelegate.eventName = "CosmicCrystalsReward: Click";
				eventDelegate.callback = OnExit;
				eventDelegate.param = false;
				EventReceiver.RegisterEvent(eventDelegate);
			}
		}
	}
	
	
	/// <summary>
	/// Download callback: param carries the widget name given to LoadAsset, and a null texture is
	/// still assigned to the picture.
	/// </summary>
	void OnStatIconloaded(string path, object texture, object param)
	{
		Texture2D iconTexture = texture != null ? (texture as Texture2D) : null;
		string widgetName = param as string;

		UIFrame myFrame = owner as UIFrame;
		if (myFrame != null)
		{
			UIWidget widget	 = myFrame.FindWidget("ContainerRewards");
			UIPicture playerHead = (widget.FindWidget(widgetName, true) as UIPicture);
			if( playerHead != null ) 
			{
				playerHead.texture = iconTexture;
			}
		}
	}
	
	public override void OnDestroy() 
	{
		base.OnDestroy();
		
		EventReceiver.UnregisterEvent(eventDelegate);
	}
	
	/// <summary>
	/// param is the bool stored in the delegate. With a gift pending, QuestGiftUI receives EndQuest
	/// as its callback and param goes unused; otherwise EndQuest runs at once with param.
	/// </summary>
	void OnExit(object param)
	{
		
		HUDManager.Instance.ToggleMultiplayerReward(false);
		// remove screen
		UIFrame myFrame = owner as UIFrame;
		if (myFrame != null) {
			myFrame.DestroySelf();
		}

		// we have a gift to show
		if (mGiftAward != null) {
			QuestGiftUI gift = new QuestGiftUI ();
			gift.Load (mGiftAward, false, EndQuest);
		} else {
			EndQuest ((bool)param);
		}
	}
	
	/// <summary>
	/// Detaches the prop, unloads any listed texture paths, marks multiplayer as stopped, clears
	/// the active quest and restores the main HUD before the optional reward sequence.
	/// </summary>
	void EndQuest(bool additionalAction)
	{
		if( quest != null )
			quest.DetachQuestProp();
		foreach( string path in texturePaths )
		{
			DownloadManager.Instance.ConditionalUnload(path);
		}
		QuestManager.Instance.isMultiplayerRunning = false;
		QuestManager.Instance.ClearActiveQuest(QuestType.Multiplayer);
		HUDManager.Instance.ToggleMainHUD(true);

		if (!additionalAction) { // only create & execute reward sequence if there isnt an additional action needed ( award gift )
			RewardSequenceAsyncManager.Instance.InitializeMultiplayerRewardSequence(quest.playerQuestId);
			RewardSequenceAsyncManager.Instance.Begin(false);
		}
	}
	
	/// <summary>
	/// Same depth-first search as the message screen: returns the first UIButton in child order, or
	/// null for a null node or null child list.
	/// </summary>
	private UIButton FindButton(UIWidget node)
	{
		if (node == null || node.children == null)
			return null;
		
		foreach (UIWidget child in node.children)
		{
			if (child is UIButton)
			{
				return child as UIButton;
			}
			
			UIButton button = FindButton(child);
			if (button != null)
			{
				return button;
			}
		}
		
		return null;
	}
}
