/*
 * Drives the mob quest interface: a tracker HUD with collected/total progress, player count,
 * leader and medal; a details panel for any multiplayer quest; and the end-of-quest reward window
 * followed by queued gift popups. Layouts are loaded on demand through DownloadManager, and the
 * load callbacks cache child widgets into fields that later count updates write into. The HUD is
 * shown only when both the gameplay request (mShowHUD) and the outside override (mShowHUDOverride)
 * are true. Opening the details panel records mDetailsId and pauses the player, and closing it
 * clears the id and resumes. Award elements that are not player stats are queued and shown one
 * QuestGiftUI window at a time after the reward window closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobQuestUI
{
	public MobQuestUI()
	{
	}

	/// <summary>
	/// Drops the cached widget references and resets the flags, so the next show downloads the HUD
	/// layout again and finds its children again. Because the cached award levels become empty
	/// strings, which never equal a computed tier, the next count update reapplies the medals.
	/// </summary>
	public void CleanUp()
	{
		mHudProgress = null;
		mHudParticipants = null;
		mHudLeaderName = null;
		mHudLeadingText = null;
		mHudCrown = null;
		mHudRank = null;
		mHudMedal = null;
		mHudCollectIcon = null;
		mDetailProgress = null;
		mDetailProgressFrame = null;
		mDetailHaveRank = null;
		mDetailNoRank = null;
		mTeleportButton = null;
		mDetailMedal = null;
		mDetailRank = null;
		mDetailCollectIcon = null;
		mDetailsId = null;
		mButtonPressed = null;
		mUILoaded = false;
		mShowHUD = false;
		mShowHUDOverride = true;
		mAwardLevel = string.Empty;
		mDetailsAwardLevel = string.Empty;
	}

	#region Mission Info on Tracker
	const string mLayout = "UI/Layouts/MobQuest_HUD_Layout.txt";

	/// <summary>
	/// Child widgets of the HUD layout, filled lazily by UpdateHudInfo and null until the layout is
	/// loaded or after CleanUp. Most uses check for null, but UpdateLeader and HideLeader rely on
	/// mUILoaded instead.
	/// </summary>
	UITextArea					mHudProgress = null;
	UITextArea					mHudParticipants = null;
		
	UITextArea					mHudLeaderName = null;
	UITextArea					mHudLeadingText = null;
	UISubPicture				mHudCrown = null;
	UISubPicture				mHudRank = null;
	UISubPicture				mHudMedal = null;
	
	UIPicture					mHudCollectIcon = null;

	/// <summary>
	/// Set by OnHudLoaded once the HUD layout is in the UI tree. While it is false, showing the HUD
	/// starts a download instead of looking up the widget.
	/// </summary>
	bool						mUILoaded = false;
	/// <summary>
	/// mShowHUD holds the last request from ShowMobQuestHud and mShowHUDOverride the last value
	/// from ShowMobQuestHudIfNeeded; the HUD is shown only when both are true.
	/// </summary>
	bool						mShowHUD = false;
	bool						mShowHUDOverride = true;

	/// <summary>
	/// Last award tier applied to the HUD medal and rank. It is compared with the freshly computed
	/// tier so the faces are reset only on a change.
	/// </summary>
	string						mAwardLevel = string.Empty;

	/// <summary>
	/// Refreshes tracker counts for the active quest and the details panel for the quest in
	/// mDetailsId. For world events the details counter is hidden, if cached, and nothing else
	/// updates.
	/// </summary>
	public void UpdateHudCounts(QuestType type)
	{
		// World events show no counter, so only the details counter and its frame are hidden. The
		// frame is assumed to be cached whenever the text is.
		if(type == QuestType.WorldEvent)
		{
			if(mDetailProgress != null)
			{
				mDetailProgress.visible = false;
				mDetailProgressFrame.visible = false;
			}
			return;
		}

		Mobquest quest = QuestManager.Instance.GetActiveQuest(type) as Mobquest;
		if(quest != null)
		{
			if(mHudProgress != null)
			{
				// A negative total means there is no count to show. Otherwise the text reads
				// collected/total, e.g. 3 collected of 10 gives "3/10".
				if(quest.totalAmount >= 0)
				{
					mHudProgress.text = quest.collectedAmount + "/" + quest.totalAmount;
				}
				else
				{
					mHudProgress.text = string.Empty;
				}
			}

			if(mHudParticipants != null)
			{
				mHudParticipants.text = "Zings playing: " + QuestManager.Instance.GetPlayerCount(quest.playerQuestId);
			}

			string awardLevel = GetCurrentAwardLevel(quest);
			if(mAwardLevel != awardLevel)
			{
				ChangeHUDAwardLevel(awardLevel);
			}
		}

		// The details panel tracks its own quest by instance id, which can differ from the active
		// quest. mDetailsId is set by UpdateDetailInfo and cleared when the panel is hidden.
		if(mDetailProgress != null && mDetailsId != null)
		{
			Mobquest otherQuest = QuestManager.Instance.GetQuestByInstanceId(mDetailsId) as Mobquest;
			if(otherQuest != null)
			{
				mDetailProgress.visible = true;
				mDetailProgressFrame.visible = true;
				if(otherQuest.totalAmount >= 0)
				{
					mDetailProgress.text = otherQuest.collectedAmount + "/" + otherQuest.totalAmount;
				}
				else
				{
					mDetailProgress.text = string.Empty;
				}
			}

			// If the quest is no longer found, GetCurrentAwardLevel returns "None", which switches
			// the panel to its no-ranking group.
			string awardLevel = GetCurrentAwardLevel(otherQuest);
			if(mDetailsAwardLevel != awardLevel)
			{
				ChangeDetailsAwardLevel(awardLevel);
			}
		}
		else if(mDetailProgress != null)
		{
			// No details quest is open, so the counter is blanked and hidden and the panel shows
			// its no-rank state.
			mDetailProgress.text = string.Empty;
			mDetailProgress.visible = false;
			mDetailProgressFrame.visible = false;

			ChangeDetailsAwardLevel("None");
		}
	}

	/// <summary>
	/// Applies an outside override without touching the gameplay request; showing only succeeds if
	/// ShowMobQuestHud last asked for the HUD too.
	/// </summary>
	public void ShowMobQuestHudIfNeeded(bool show, QuestType type)
	{
		mShowHUDOverride = show;
		ShowMobQuestHudHandler(show && mShowHUD, type);
	}

	public void ShowMobQuestHud(bool show, QuestType type)
	{
		// The HUD is forced hidden when there is no player controller, a loading screen is up or
		// the transition queue is running. That hidden state is remembered in mShowHUD.
		if(PlayerController.Instance == null || AWLoadingScreen.isActive || TransitionManager.Instance.QueueActive("TransitionQueue"))
		{
			show = false;
		}

		mShowHUD = show;
		ShowMobQuestHudHandler(show && mShowHUDOverride, type);
	}

	void ShowMobQuestHudHandler(bool show, QuestType type)
	{
		if(show)
		{
			// Before the layout exists, the first show only starts the download; OnHudLoaded then
			// makes the layout visible and fills it.
			if(mUILoaded)
			{
				UIWidget novicesWidget = UIManager.Instance.root.FindWidget("root uiwidget MobQuest_HUD_Layout", true);
					
				if(novicesWidget != null)
				{
					//find our children!
					UpdateHudInfo(novicesWidget);

					UpdateHudCounts(type);

					// The HUD is sent behind other widgets so that panels such as the details
					// window stay above it.
					novicesWidget.BringToBack();

					novicesWidget.visible = true;
				}
				else
				{
					Debug.LogError("Could not find layout");
				}
			}
			else
			{
				DownloadManager.LoadAsset(mLayout, OnHudLoaded, typeof(TreeNode));
			}
		}
		else
		{
			// Hiding only toggles visibility, so the layout and cached widgets stay and a later
			// show can reuse them.
			UIWidget novicesWidget = UIManager.Instance.root.FindWidget("root uiwidget MobQuest_HUD_Layout");

			if(novicesWidget != null)
			{
				novicesWidget.visible = false;
			}
		}
	}
	#endregion


	#region Mobquest Details Panel
	const string mInfoLayout = "UI/Layouts/MobQuest_Layout.txt";

	UITextArea					mDetailProgress = null;
	UISubPicture				mDetailProgressFrame = null;
	UIWidget					mDetailHaveRank = null;
	UIWidget					mDetailNoRank = null;
	UIButton					mTeleportButton = null;
	UISubPicture				mDetailMedal = null;
	UITextArea					mDetailRank = null;
	UIPicture					mDetailCollectIcon = null;

	/// <summary>
	/// Instance id of the quest shown in the details panel, or null while the panel is closed.
	/// UpdateHudCounts uses it to choose between refreshing and blanking the counter.
	/// </summary>
	GSFOID						mDetailsId = null;

	/// <summary>
	/// Last tier applied to the details panel. UpdateDetailInfo resets it to empty so that opening
	/// the panel always reapplies the tier.
	/// </summary>
	string						mDetailsAwardLevel = string.Empty;

	/// <summary>
	/// Shows the details panel for a quest. If the layout is already in the tree it is reused;
	/// otherwise it is downloaded and filled in OnDetailsUILoaded, with the quest passed as the
	/// callback parameter.
	/// </summary>
	public void ShowUIDetails(bool show, MultiplayerNonSyncQuest quest)
	{
		if(show)
		{
			UIWidget novicesWidget = UIManager.Instance.root.FindWidget("root uiwidget MobQuest_Layout", true);
			
			if(novicesWidget != null)
			{
				UpdateDetailInfo(novicesWidget, quest);

				novicesWidget.visible = true;
				novicesWidget.BringToFront();
			}
			else
			{
				DownloadManager.LoadAsset(mInfoLayout, OnDetailsUILoaded, typeof(TreeNode), quest);
			}
		}
		else
		{
			UIWidget novicesWidget = UIManager.Instance.root.FindWidget("root uiwidget MobQuest_Layout");
			
			if(novicesWidget != null)
			{
				novicesWidget.visible = false;

				// Clearing the id makes the next UpdateHudCounts blank the counter. The resume
				// call undoes the pause that UpdateDetailInfo applied on opening.
				mDetailsId = null;

				//unpause the player if they're paused
				USResumePlayer.ResumePlayer();

				HUDManager.Instance.ToggleMissionDetailsHUD(false);

				// Sends the mission tracker behind other widgets again once the panel closes.
				UIWidget tracker = UIManager.Instance.root.FindWidget("MissionSW Tracker");
				if(tracker != null)
				{
					tracker.BringToBack();
				}
			}
		}
	}
	#endregion //MobQuest Details Panel

	#region Mobquest Reward

	/// <summary>
	/// Load callback for the reward layout, with the finished Mobquest as parameter. It splits the
	/// award set: money, experience and store-currency stats fill the text fields, and any other
	/// element goes to mGiftAwardList to be shown after this window closes. The medal tier comes
	/// from the first rule attribute of the money element.
	/// </summary>
	public void OnRewardLayoutLoaded(string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom(treenode as TreeNode);

		Mobquest quest = param as Mobquest;

		RewardSequenceAsyncManager.Instance.InitializeMultiplayerRewardSequence(quest.playerQuestId);

		UIWidget rewardWidget = UIManager.Instance.root.FindWidget("root uiwidget MobQuestReward_Layout");

		if(rewardWidget != null)
		{
			QuestManager.Instance.displayingAward = true;

			// -1 marks a stat that was not in the award set; for estore it hides the whole bonus
			// row.
			int xp = -1;
			int money = -1;
			int estore = -1;
			string awardlevel = null;			

			// The gift queue is rebuilt for each reward window.
			mGiftAwardList.Clear();

			foreach(GSFQuestAwardElement element in quest.awardSet)
			{
				Debug.Log("QUEST AWARD. TYPE: " + element.objectType);
				
				string widget = string.Empty;

				object rawInt = PlayerStatsUpdater.Instance.GetStatTypeFromOID(element.oid);
				// GetStatTypeFromOID gives null for elements that are not player stats, and those
				// become gift items.
				if(rawInt != null)
				{
					GSFPlayerStatsType.GSFValue statType = (GSFPlayerStatsType.GSFValue)(int)rawInt;

					Debug.Log("QUEST AWARD. TYPE: " + statType.ToString() + " AMOUNT: " + element.delta);

					switch(statType)
					{
						case GSFPlayerStatsType.GSFValue.MONEY:
							widget = "Reward 2 Icon";
							money = element.delta;

							if(element.ruleAttributes != null && element.ruleAttributes.Count > 0)
							{
								awardlevel = element.ruleAttributes[0];
								Debugger.LogComment("awardlevel is " + awardlevel);
							}

							break;

						case GSFPlayerStatsType.GSFValue.EXPERIENCE:
							widget = "Reward 1 Icon";
							xp = element.delta;
							break;

						case GSFPlayerStatsType.GSFValue.ESTORE:
							widget = "Bonus Icon";
							estore = element.delta;
							break;
					}
				}
				else
				{
					mGiftAwardList.Add(element);
				}

				List<GSFAsset> assets;

				// Only the first image outside the inventory and wheel icon groups is requested.
				// The target widget name travels as the callback parameter, and OnStatIconloaded
				// looks it up in the reward layout.
				bool imageLoaded = false;

				if(element.asset.assetMap.TryGetValue("Images", out assets))
				{
					if(assets.Count > 0)
					{
						for(int i = 0; i < assets.Count && !imageLoaded; i++)
						{
							if(assets[i].groupName != "Inventory Icon" && assets[i].groupName != "Wheel Icon")
							{					
								DownloadManager.LoadAsset(assets[i], OnStatIconloaded, typeof(Texture2D), widget);
								imageLoaded = true;
							}
						}
					}
				}

				if(!imageLoaded)
				{
					Debugger.LogError("Mob quest - no image file for award " + element.oid);
				}
			}

			UISubPicture medalImage = rewardWidget.FindWidget("Bronze Medal", true) as UISubPicture;

			// The tier name selects both the medal face and the sound, e.g. a tier "Gold" gives
			// face "Icon MedalGold" and sound "gold_medal".
			if(awardlevel != null)
			{
				string texture = "Icon Medal" + awardlevel; 
				medalImage.visible = true;
				medalImage.SetFace(texture, true);

				SoundManager.Instance.Play(awardlevel.ToLower() + "_medal", SoundManager.VolumeSource.Sounds);
			}
			else
			{
				medalImage.visible = false;
			}


			UITextArea medalText = rewardWidget.FindWidget("Medal Award", true) as UITextArea;
			medalText.text = awardlevel != null ? awardlevel + "!" : string.Empty;

			UIPicture npcImage = rewardWidget.FindWidget("NPC Placeholder", true) as UIPicture;
			if(npcImage != null)
			{
				npcImage.texture = quest.npcTexture;
			}

			UITextArea taskTitle = rewardWidget.FindWidget("Event Name", true) as UITextArea;
			if(taskTitle != null)
			{
				taskTitle.text = quest.jsonData.FindChild("Task_Title").AsString();
			}

			UITextArea info = rewardWidget.FindWidget("Event Description", true) as UITextArea;
			if(info != null)
			{
				info.text = quest.jsonData.FindChild("Task_Complete").AsString();
			}

			UITextArea reward1 = rewardWidget.FindWidget("Reward 1 Text", true) as UITextArea;
			if(reward1 != null)
			{
				reward1.text = xp.ToString();
			}

			UITextArea reward2 = rewardWidget.FindWidget("Reward 2 Text", true) as UITextArea;
			if(reward2 != null)
			{
				reward2.text = money.ToString();
			}

			UIWidget bonus1 = rewardWidget.FindWidget("Bonus Item", true);
			UIWidget bonus2 = rewardWidget.FindWidget("Bonus Icon", true);
			UIWidget bonus3 = rewardWidget.FindWidget("Bonus Qty", true);

			UITextArea bonusText = rewardWidget.FindWidget("Bonus Text", true) as UITextArea;
			if(bonus1 != null && bonusText != null && bonus3 != null && bonus2 != null)
			{
				if(estore == -1)
				{
					bonus1.visible = false;
					bonus2.visible = false;
					bonusText.visible = false;
					bonus3.visible = false;
				}
				else
				{
					bonus1.visible = true;
					bonus2.visible = true;
					bonusText.visible = true;
					bonus3.visible = true;

					bonusText.text = estore.ToString();
				}
			}

			HUDManager.Instance.ToggleNotifications(true);

			// The close-button event is registered for each reward window and unregistered in
			// ButtonPressedHandler.
			mButtonPressed = new EventDelegate();
			mButtonPressed.eventName = "CloseButtonPressed: Click";
			mButtonPressed.callback = ButtonPressedHandler;

			EventReceiver.RegisterEvent(mButtonPressed);
		}

		// This runs even when the reward layout was not found: the finished quest stops being the
		// active mob quest if it still is.
		if(quest == (Mobquest)QuestManager.Instance.GetActiveQuest(QuestType.Mobquest))
		{
			QuestManager.Instance.ClearActiveQuest(QuestType.Mobquest);
		}
	}

	/// <summary>
	/// Closing the reward window re-enables player velocity, then opens the first queued gift. Each
	/// gift window's close callback then dequeues the next one.
	/// </summary>
	void ButtonPressedHandler(object param)
	{
		if ( PlayerController.Instance != null )
		{
			PlayerController.Instance.ignoreVelocity = false;
		}
		EventReceiver.UnregisterEvent(mButtonPressed);					
		HUDManager.Instance.ToggleNotifications(false);

		if(mGiftAwardList.Count > 0)
		{
			QuestGiftUI ui = new QuestGiftUI();
			GSFQuestAwardElement element = mGiftAwardList[0];
			mGiftAwardList.RemoveAt(0);
			ui.Load(element, true, GiftWindowCloseHandler);
		}
		else
		{
			GiftWindowCloseHandler(false);
		}
	}

	/// <summary>
	/// Called by each gift window with its additionalAction flag, and once directly with false when
	/// no gifts were queued. It opens the next queued gift, and it starts the reward sequence
	/// whenever the flag is false.
	/// </summary>
	void GiftWindowCloseHandler(bool additionalAction)
	{
		if(mGiftAwardList.Count > 0)
		{
			QuestGiftUI ui = new QuestGiftUI();
			GSFQuestAwardElement element = mGiftAwardList[0];
			mGiftAwardList.RemoveAt(0);
			ui.Load(element, true, GiftWindowCloseHandler);
		}

		if(!additionalAction)
		{
			RewardSequenceAsyncManager.Instance.Begin(false);
		}
	}
	#endregion //mobquest reward




	/// <summary>
	/// Runs after the details layout downloads. The quest comes back as the callback parameter
	/// because the download is asynchronous.
	/// </summary>
	void OnDetailsUILoaded(string path, object treenode, object param)
	{
		MultiplayerNonSyncQuest quest = param as MultiplayerNonSyncQuest;

		UIManager.Instance.SerializeFrom(treenode as TreeNode);

		UIWidget novicesWidget = UIManager.Instance.root.FindWidget("root uiwidget MobQuest_Layout", true);

		UpdateDetailInfo(novicesWidget, quest);
	}

	/// <summary>
	/// Stores the downloaded portrait on the quest so the details panel and reward window can show
	/// it later. A missing texture or quest leaves it unchanged.
	/// </summary>
	void OnPortraitLoaded(string path, object texture, object param)
	{
		Mobquest quest = param as Mobquest;
		if(texture != null && quest != null)
		{
			quest.npcTexture = texture as Texture2D;
		}
	}

	/// <summary>
	/// Finds the reward icon slot by the name passed when the download started. If the reward
	/// window is already gone, the texture is dropped.
	/// </summary>
	void OnStatIconloaded(string path, object texture, object param)
	{
		Texture2D image = texture != null ? texture as Texture2D : null;
		string widget = param as string;
		UIWidget rewardWidget = UIManager.Instance.root.FindWidget("root uiwidget MobQuestReward_Layout");
		if(rewardWidget != null)
		{
			UIPicture imageWidget = rewardWidget.FindWidget(widget, true) as UIPicture;
			if(imageWidget != null)
			{
				imageWidget.texture = image;
			}
		}
	}

	/// <summary>
	/// First HUD load: marks the layout as loaded, sends it behind other widgets and caches its
	/// children. Counts are then refreshed for the mob quest type, whatever type asked for the
	/// show.
	/// </summary>
	void OnHudLoaded(string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom(treenode as TreeNode);

		mUILoaded = true;

		UIWidget novicesWidget = UIManager.Instance.root.FindWidget("root uiwidget MobQuest_HUD_Layout", true);
		novicesWidget.BringToBack();

		//find our children!
		UpdateHudInfo(novicesWidget);

		UpdateHudCounts(QuestType.Mobquest);
	}

	/// <summary>
	/// Picks the award tier whose contribution range holds the player's share of the total. A tier
	/// without MinContribution or MaxContribution uses 0 or 100; the lower bound is exclusive and
	/// the upper inclusive. For example, 5 of 20 gives 25 percent, which matches a 20 to 50 tier
	/// but not a 0 to 20 tier. When several tiers match, the last one visited wins. No match, no
	/// participation or a null quest gives "None".
	/// </summary>
	string GetCurrentAwardLevel(Mobquest quest)
	{
		string awardLevel = "None";

		if(quest == null)
			return "None";

		if(quest.yourParticipation == 0)
		{
			return "None";
		}

		//look thruogh our tiers
		foreach(KeyValuePair<string, Dictionary<string, string>> pair in quest.awardLevelProperties)
		{
			float minContribution = 0;
			float maxContribution = 100;
			if(pair.Value.ContainsKey("MinContribution"))
				minContribution = System.Convert.ToSingle(pair.Value["MinContribution"]);
			if (pair.Value.ContainsKey("MaxContribution"))
				maxContribution = System.Convert.ToSingle(pair.Value["MaxContribution"]);
			
			// The 100f makes this a float division, so a zero total gives an infinite percent
			// instead of throwing, and that matches no tier with finite bounds.
			float percent = 100f * quest.yourParticipation/quest.totalAmount;
			if(percent > minContribution && percent <= maxContribution)
			{
				awardLevel = pair.Key;
			}
		}

		return awardLevel;
	}

	/// <summary>
	/// Applies a tier to the HUD: "None" hides the medal, and the tier name is appended to the face
	/// names, e.g. "Icon Medal" + tier + "Small".
	/// </summary>
	void ChangeHUDAwardLevel(string newLevel)
	{
		bool showMedalAndRank = true;
		if(newLevel == "None")
		{
			showMedalAndRank = false;
		}

		if(mHudMedal != null)
		{
			mHudMedal.visible = showMedalAndRank;
			mHudMedal.SetFace("Icon Medal" + newLevel + "Small", true);
		}

		if(mHudRank != null)
		{
			mHudRank.SetFace("Icon Rank" + newLevel, true);
		}

		mAwardLevel = newLevel;
	}

	/// <summary>
	/// Details-panel counterpart: "None" shows the no-ranking group and hides the ranking group,
	/// any other tier does the reverse, and the tier name is written as the rank text.
	/// </summary>
	void ChangeDetailsAwardLevel(string newLevel)
	{
		bool showMedalAndRank = true;
		if(newLevel == "None")
		{
			showMedalAndRank = false;
		}

		if(mDetailNoRank != null)
		{
			mDetailNoRank.visible = !showMedalAndRank;
		}

		if(mDetailHaveRank != null)
		{
			mDetailHaveRank.visible = showMedalAndRank;
		}

		if(mDetailMedal != null)
		{
			mDetailMedal.SetFace("Icon Medal" + newLevel + "Small", true);
		}
		
		if(mDetailRank != null)
		{
			mDetailRank.text = newLevel;
		}

		mDetailsAwardLevel = newLevel;
	}


	/// <summary>
	/// Ignored until the HUD layout has loaded; after that the leader widgets are assumed to be
	/// found. self picks the wording shown after the name.
	/// </summary>
	public void UpdateLeader(string name, bool self)
	{
		if(!mUILoaded)
			return;
		
		mHudCrown.visible = true;
		mHudLeaderName.visible = true;
		mHudLeadingText.visible = true;

		mHudLeaderName.text = name;
		if(self)
		{
			mHudLeadingText.text = "you are in the lead.";
		}
		else
		{
			mHudLeadingText.text = "is in the lead.";
		}
	}

	public void HideLeader()
	{
		if(!mUILoaded)
			return;
		
		mHudCrown.visible = false;
		mHudLeaderName.visible = false;
		mHudLeadingText.visible = false;
	}

	/// <summary>
	/// Caches HUD children only when their fields are null, so after CleanUp they are found again
	/// in the reloaded layout. It also fills the title and collect icon from the active mob quest
	/// and requests its portrait if none is stored yet.
	/// </summary>
	void UpdateHudInfo(UIWidget widget)
	{
		if(widget != null)
		{
			widget.visible = true;

			if(mHudProgress == null)
			{
				UIWidget progressWidget = widget.FindWidget("Progress", true);
				if(progressWidget != null)
					mHudProgress = progressWidget as UITextArea;
			}
			if(mHudParticipants == null)
				mHudParticipants = widget.FindWidget("Zing Count", true) as UITextArea;
			if(mHudLeaderName == null)
				mHudLeaderName = widget.FindWidget("Player_Name", true) as UITextArea;
			if(mHudLeadingText == null)
				mHudLeadingText = widget.FindWidget("Leading", true) as UITextArea;
			if(mHudCrown == null)
			mHudCrown = widget.FindWidget("Crown_Gold", true) as UISubPicture;
			
			if(mHudRank == null)
				mHudRank = widget.FindWidget("Rank", true) as UISubPicture;
			if(mHudMedal == null)
				mHudMedal = widget.FindWidget("Medal", true) as UISubPicture;

			if(mHudCollectIcon == null)
				mHudCollectIcon = widget.FindWidget("Mission Icon 64x64", true) as UIPicture;
			
			Mobquest quest = QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) as Mobquest;
			if(quest == null)
			{
				Debug.Log("ACTIVE QUEST WAS NULL");
				return;
			}

			List<GSFAsset> assets;

			//get the picture
			if(quest.npcTexture == null && quest.template.assetMap.TryGetValue("Images", out assets))
			{
				// Every image asset whose resource name contains "icon" is requested, and each
				// completed download overwrites quest.npcTexture.
				foreach(GSFAsset asset in assets)
				{
					if(asset.resName.Contains("icon"))
					{
						DownloadManager.LoadAsset(asset, OnPortraitLoaded, typeof(Texture2D), quest);
					}
				}
			}

			if(quest.itemTexture == null)
			{
				Debugger.LogError("MOBQUEST ITEMTEXTURE WAS NULL");
			}
			else
			{
				mHudCollectIcon.texture = quest.itemTexture;
			}

			UITextArea titleText = widget.FindWidget("Event Name", true) as UITextArea;
			if(titleText != null)
			{
				titleText.text = quest.jsonData.FindChild("Task_Title").AsString();
			}
		}
	}
	
	/// <summary>
	/// Fills the details panel for a quest and caches its counter and rank widgets. It records the
	/// quest id for UpdateHudCounts and resets mDetailsAwardLevel so the tier is reapplied. Then it
	/// pauses the player and switches the HUD to mission-details mode; ShowUIDetails undoes both on
	/// hide.
	/// </summary>
	void UpdateDetailInfo(UIWidget widget, MultiplayerNonSyncQuest quest)
	{
		if(widget != null)
		{
			UITextArea titleText = widget.FindWidget("Event Name") as UITextArea;
			if(titleText != null)
			{
				titleText.text = quest.jsonData.FindChild("Task_Title").AsString();
			}
			
			UITextArea instructionText = widget.FindWidget("Event Description", true) as UITextArea;
			if(instructionText != null)
			{
				instructionText.text = quest.jsonData.FindChild("Task_Description").AsString();
			}

			UITextArea taskinfo = widget.FindWidget("Task Info", true) as UITextArea;
			if(taskinfo != null)
			{

				// The task text is a bulleted list: the objective always, plus the instructions on
				// a second bullet unless they are blank, e.g. objective "Find eggs" with blank
				// instructions gives "•Find eggs".
				string tasktext = "•" + quest.jsonData.FindChild("Task_Objective").AsString();
				if(quest.jsonData.FindChild("Task_Instructions").AsString().Trim() != string.Empty)
				{
					tasktext += "\n•" + quest.jsonData.FindChild("Task_Instructions").AsString();
				}
				taskinfo.text = tasktext;
			}

			// The teleport button is looked up every time, unlike the cached counter widgets. For
			// mob quests the teleport script gets the quest, and the button state is set later by
			// UpdateTeleportationButton when the rule info arrives. Other quest types get the
			// button with Enabled set to false.
			mTeleportButton = widget.FindWidget("ButtonOrange", true) as UIButton;
			if(mTeleportButton != null)
			{
				if(quest.questType == QuestType.Mobquest)
				{
					mTeleportButton.GetScript<USMobquestTeleport>().quest = (Mobquest)quest;
					
					QuestManager.Instance.GetRuleInfo(USPopulateNPCGrid.uiRPTracker, true, null, UpdateTeleportationButton);
				}
				else
				{
					mTeleportButton.SetState(UIButton.State.Enabled, false);
				}
			}

			UIPicture npcImage = widget.FindWidget("NPC Placeholder", true) as UIPicture;
			if(npcImage != null)
			{
				npcImage.texture = quest.npcTexture;
			}

			if(mDetailProgress == null)
			{
				mDetailProgress = widget.FindWidget("CounterText", true) as UITextArea;
			}

			if(mDetailProgressFrame == null)
			{
				mDetailProgressFrame = widget.FindWidget("CounterGreen", true) as UISubPicture;
			}

			if(mDetailMedal == null)
			{
				mDetailMedal = widget.FindWidget("Standing Icon", true) as UISubPicture;
			}
			
			if(mDetailRank == null)
			{
				mDetailRank = widget.FindWidget("Medal", true) as UITextArea;
			}
			
			if(mDetailNoRank == null)
			{
				mDetailNoRank = widget.FindWidget("NoRanking", true);
			}

			if(mDetailHaveRank == null)
			{
				mDetailHaveRank = widget.FindWidget("Ranking", true);
			}

			if(mDetailCollectIcon == null)
				mDetailCollectIcon = widget.FindWidget("Mission Icon 64x64", true) as UIPicture;


			mDetailCollectIcon.texture = quest.itemTexture;

			mDetailsId = quest.playerQuestId;

			mDetailsAwardLevel = string.Empty;

			UpdateHudCounts(quest.questType);

			USPausePlayer.PausePlayer();

			HUDManager.Instance.ToggleMissionDetailsHUD(true);
		}
	}

	/// <summary>
	/// Response to the rule info request. Teleporting is allowed only when the "Unlocked" property
	/// parses as true and the quest on the button is not already the active mob quest. A missing or
	/// unparsable property leaves it locked.
	/// </summary>
	void UpdateTeleportationButton(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		bool unlocked = false;

		GSFGetRuleInfoSvc.GSFResponse resp = (GSFGetRuleInfoSvc.GSFResponse)response.Body;
		foreach(KeyValuePair<string, string> pair in resp.property.properties)
		{
			if(pair.Key == "Unlocked")
			{
				bool.TryParse(pair.Value, out unlocked);
				break;
			}
		}

		if(mTeleportButton != null)
		{
			bool teleportEnabled = unlocked && (QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) == null ||
									 QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) != mTeleportButton.GetScript<USMobquestTeleport>().quest);

			mTeleportButton.SetState(UIButton.State.Enabled, teleportEnabled);
		}
	}

	/// <summary>
	/// Non-stat awards from the last reward window, shown as gift windows in order and removed as
	/// each one opens.
	/// </summary>
	List<GSFQuestAwardElement> mGiftAwardList = new List<GSFQuestAwardElement>();

	/// <summary>
	/// Close-button registration for the reward window, kept so ButtonPressedHandler can unregister
	/// it.
	/// </summary>
	EventDelegate mButtonPressed = null;
}
