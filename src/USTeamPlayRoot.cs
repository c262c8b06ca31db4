/*
 * Drives the team-play quest menus: an NPC quest list, a search countdown and a group member list.
 * Widget names come from OnSerializeFrom, and every panel property looks its widget up by those
 * names. The flow runs like this: a play click calls CreateQuest; CreateQuestHandler fills in the
 * quest's ids and asks for its "Timeout" rule data; GetLFGTimer reads the timeouts, accepts the
 * quest and hides the list. ShowGroupUI fetches the committed participants and opens the member
 * list. OnUpdate keeps the visible panel in front each frame and ticks one shared timer, while
 * mProcessingQuest marks a create that is still in flight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class USTeamPlayRoot : UIScript
{
	/// <summary>
	/// The quests last passed to DisplayNPCMenu. CreateQuestHandler searches this list for the
	/// response's quest, so it must be set before a create response arrives.
	/// </summary>
	List<MultiplayerQuest> mNPCQuestList;
	/// <summary>
	/// Set by DisplayCountDown. While it is non-null and not lfgReady, OnUpdate ticks the
	/// countdown; the countdown's cancel button and the timer running out both clear it.
	/// </summary>
	MultiplayerQuest mSearchTimerQuest = null;
	/// <summary>
	/// Set by DisplayPlayerList and cleared by its cancel button or by timeout. While it is
	/// non-null, OnUpdate ticks the member list timer.
	/// </summary>
	MultiplayerQuest mGroupQuest = null;
	/// <summary>
	/// A single timer and text widget shared by the countdown and the member list. Each Display
	/// call replaces both, so the panel shown last owns them.
	/// </summary>
	Timer mTimer;
	UITextArea mTimeWidget;

	/// <summary>
	/// Filled from the layout tags in OnSerializeFrom; the properties below resolve these names on
	/// every access.
	/// </summary>
	string mNpcQuestListName = null;
	string mBillboardMenuName = null;
	string mSearchCountdownTimerName = null;
	string mGroupMembersName = null;

	public UIWidget npcQuestListMenu { get { return owner.FindWidget(mNpcQuestListName); } }
	public UIWidget billboardMenu { get { return owner.FindWidget(mBillboardMenuName); } }
	public UIWidget searchCountdownTimer { get { return owner.FindWidget(mSearchCountdownTimerName); } }
	public UIWidget groupMembers { get { return owner.FindWidget(mGroupMembersName); } }

	/// <summary>
	/// Holds the decal's original pixels while a locked quest's decal is greyed, so they can be
	/// written back afterwards.
	/// </summary>
	UnityEngine.Texture2D mUntouchedTexture;
	/// <summary>
	/// Kept so that CreateQuestHandler can pass the NPC name and skill to the reward sequence.
	/// </summary>
	Dictionary<BuildingManager.BuildingJsonEntities, string> mUIEntities;
	/// <summary>
	/// Set true when a play button is clicked. It is cleared by DisplayCountDown, by
	/// HandleParticipantStateZero, by a create with no matching quest, by a failed timeout parse
	/// and by both error handlers.
	/// </summary>
	bool mProcessingQuest = false;
	public bool processingQuest 
	{
		get {return mProcessingQuest;}
		set {mProcessingQuest = value;}
	}
	/// <summary>
	/// The list's cancel button, which DisplaySubscriptionPopup reuses to close the list the same
	/// way a cancel click does.
	/// </summary>
	UIButton mCloseMenu;

	public override void OnInit()
	{
		// Participant changes redraw the name rows. The matching removal in OnDestroy stops the
		// callback from reaching a destroyed script.
		NotificationService<QuestBase>.AddListener("QuestParticipantsChanged", DisplayPlayerNames);
	}

	public override void OnDestroy()
	{
		NotificationService<QuestBase>.RemoveListener("QuestParticipantsChanged", DisplayPlayerNames);
	}


	public bool IsAnyMenuVisible()
	{
		return npcQuestListMenu.visible || billboardMenu.visible || searchCountdownTimer.visible || groupMembers.visible;
	 }

	/// <summary>
	/// Disables several gameplay features so that the player may properly browse the game listing menu.
	/// </summary>
	void PausePlayer()
	{
		// Sets both pause flags and pauses the mini game. UnpausePlayer clears the same three, so
		// every path that opens a menu with this must close it through UnpausePlayer.
		PlayerController.isPaused = true;
		PlayerController.IsUIPaused = true;
		MiniGameManager.Instance.PauseGame();
	}

	/// <summary>
	/// Enables gameplay features disasbled by `PausePlayer`
	/// </summary>
	void UnpausePlayer()
	{
		PlayerController.isPaused = false;
		PlayerController.IsUIPaused = false;
		MiniGameManager.Instance.UnpauseGame();
	}

	public void CreateQuest(GSFOID questID)
	{
		// The result arrives later through CreateQuestHandler on success or CreateErrorHandler on
		// failure.
		QuestManager.Instance.CreateQuest(questID, CreateQuestHandler, CreateErrorHandler);
	}

	//Populates the Npc menu window
	public void DisplayNPCMenu(List<MultiplayerQuest> quests, Dictionary<BuildingManager.BuildingJsonEntities, string> UIEntities)
	{
		// Shows one row per quest, chosen by its tier. A locked quest shows a greyed decal, a lock
		// and its reasons; an unlocked quest gets a play button that starts creating the quest.
		HUDManager.Instance.ToggleMissionDetailsHUD(true);
		mUIEntities = UIEntities;
		PausePlayer();

		UIWidget listMenu = npcQuestListMenu;
		listMenu.visible = true;

		mNPCQuestList = quests;
		// Each call attaches a fresh listener to the cancel button; CloseMainMenu removes it again
		// when the button is clicked.
		mCloseMenu = listMenu.FindWidget("Cancel1") as UIButton;
		USEventListener uSEL = mCloseMenu.AddScript<USEventListener>();
		uSEL.onMouseClick = CloseMainMenu;

		UITextArea questHeading = listMenu.FindWidget("QuestHeading") as UITextArea;

		if (questHeading != null)
		{
			// UIEntities must contain UITitle, UIImage, UISkill and UINPCName, because the
			// dictionary indexer throws for a missing key.
			questHeading.text = UIEntities[BuildingManager.BuildingJsonEntities.UITitle];
			questHeading.visible = true;
		}

		foreach(MultiplayerQuest quest in mNPCQuestList)
		{
			if(quest != null && quest.jsonData != null)
			{
				quest.UIImage = UIEntities[BuildingManager.BuildingJsonEntities.UIImage];
				string TaskTitle = quest.jsonData.FindChild("Task_Title").AsString();
				// The tier picks the widget row. For example, tier 2 uses "GameTitle2",
				// "GameDecal2" and "Play Button2", so two quests with the same tier write to the
				// same row and the later one wins.
				int questTier = quest.jsonData.FindChild("Tier").AsInt();

				UIBitmapFont bitmapFont = listMenu.FindWidget("GameTitle" + questTier, true) as UIBitmapFont;
				bitmapFont.SetChars(TaskTitle);

				UISubPicture subPicture = listMenu.FindWidget("GameDecal" + questTier) as UISubPicture;

				// Copies the decal before any greyscale so the original can be restored once the
				// skin has taken its own copy.
				mUntouchedTexture = new UnityEngine.Texture2D(quest.lfgDecal.width, quest.lfgDecal.height, quest.lfgDecal.format, false);
				mUntouchedTexture.SetPixels(quest.lfgDecal.GetPixels());


				if(quest.template.locked)
				{
					//Handle Level lock
					LockRulesParser.Counts LevelPropertyCounts = LockRulesParser.Instance.GetPropertyCountsFromAllRules(quest.template.ruleProperty, false, "Level");
					int LevelRequired = LevelPropertyCounts.required;
					//Handle Story lock
					LockRulesParser.Counts ThreadPropertyCounts = LockRulesParser.Instance.ContainsStringPropertyCountsFromAllRules(quest.template.ruleProperty, false, "Thread");
					int ThreadRequired = ThreadPropertyCounts.required;

					LockRulesParser.Counts TierCounts = LockRulesParser.Instance.GetPropertyCountsFromAllRules(quest.template.ruleProperty, false, "Tier");
					// For example, required tier 2 with current tier 1 gives true.
					bool MembershipLevelLow = TierCounts.required > TierCounts.current;

					// The decal is greyed before the skin copy below reads its pixels, so only the
					// menu picture looks greyed.
					TextureUtils.MakeGreyScale(quest.lfgDecal,0.6f);
					UITextArea replaceHere = listMenu.FindWidget("UnlockText" + questTier) as UITextArea;

					UIWidget PlayButton = listMenu.FindWidget("Play Button" + questTier);
					// Every lock icon is hidden and the text emptied first, so the row is reset
					// before only the applicable locks are shown again.
					PlayButton.visible = false;
					UIWidget LockButton = listMenu.FindWidget("Lock" + questTier);
					LockButton.visible = true;
					UIWidget StoryLock = listMenu.FindWidget("StoryLockMini" + questTier);
					StoryLock.visible = false;
					UIWidget SPLock = listMenu.FindWidget("SPLockMini" + questTier);
					SPLock.visible = false;
					UIWidget MemberLock = listMenu.FindWidget("Member" + questTier);
					MemberLock.visible = false;
					replaceHere.text = string.Empty;
					// The text gives one reason in priority order: membership, then level, then
					// story. The mini icons below show every reason that applies, so level 5 plus
					// a story lock shows the level text with both icons.
					if(MembershipLevelLow)
					{
						UIWidget MemberMini = listMenu.FindWidget("Member" + questTier) as UIWidget;
						// The literal words "Science" and "Cosmo" in the localized text are
						// replaced with this building's skill and NPC name.
						replaceHere.text += Localization.Instance.Get("LOC_Multiplayer_Member_LOC").Replace("Science",UIEntities[BuildingManager.BuildingJsonEntities.UISkill]).Replace("Cosmo", UIEntities[BuildingManager.BuildingJsonEntities.UINPCName])+ ".";
						replaceHere.visible = true;
						// Makes the member lock's parent clickable so that it opens the
						// subscription popup.
						MemberMini.parent.AddScript<USChangeCursor>();
						USEventListener uSEL1 = MemberMini.parent.AddScript<USEventListener>();
						uSEL1.onMouseClick = this.DisplaySubscriptionPopup;
						MemberMini.parent.eventHandling = UIMouseEvents.Click;//remove hover for committed lock.
					}
					else if(LevelRequired > 0)
					{
						String levelRequiredText = Localization.Instance.Get("LOC_Multiplayer_SP_LOC") + ". ";
						// "%1%" becomes the required level, so a level of 5 inserts "5".
						levelRequiredText = levelRequiredText.Replace("%1%",LevelRequired.ToString());
						replaceHere.text += levelRequiredText.Replace("Science",UIEntities[BuildingManager.BuildingJsonEntities.UISkill]).Replace("Cosmo", UIEntities[BuildingManager.BuildingJsonEntities.UINPCName]);
						replaceHere.visible = true;
					}
					else if(ThreadRequired > 0)
					{
						replaceHere.text += Localization.Instance.Get("LOC_Multiplayer_ST_LOC").Replace("Science",UIEntities[BuildingManager.BuildingJsonEntities.UISkill]).Replace("Cosmo", UIEntities[BuildingManager.BuildingJsonEntities.UINPCName])+ ". ";
						replaceHere.visible = true;
					}
					if(MembershipLevelLow)
					{
						UIWidget Membership = listMenu.FindWidget("Member" + questTier);
						Membership.visible = true;
					}
					if(LevelRequired > 0)
					{
						UIWidget SPMini = listMenu.FindWidget("SPLockMini" + questTier) as UIWidget;
						SPMini.visible = true;
					}
					if(ThreadRequired > 0)
					{
						UIWidget StoryMini = listMenu.FindWidget("StoryLockMini" + questTier) as UIWidget;
						StoryMini.visible = true;
					}
				}
				else
				{
					UIWidget replaceHere = listMenu.FindWidget("UnlockText" + questTier) as UIWidget;
					replaceHere.visible = false;
					UIWidget LockButton = listMenu.FindWidget("Lock" + questTier);
					LockButton.visible = false;

					UIWidget greenButton = listMenu.FindWidget("Play Button" + questTier) as UIWidget;
					greenButton.visible = true;

					UIButton playMission = greenButton.FindWidget("Greenbutton" + questTier) as UIButton;


					// The template oid is stored on the button so the click handler can read it
					// back from the clicked widget.
					USGSFOID createQuestID = playMission.AddScript<USGSFOID>();
					createQuestID.oid = quest.template.oid;

					USEventListener uSEL1 = playMission.AddScript<USEventListener>();
					uSEL1.onMouseClick = delegate(UIWidget widget, KeyCode key, Vector2 pos)
					{
						// The listener is removed first so that a second click cannot send a
						// second create request.
						widget.RemoveScript<USEventListener>();
						mProcessingQuest = true;
						CreateQuest(widget.GetScript<USGSFOID>().oid);
						UnpausePlayer();
						HUDManager.Instance.ToggleMissionDetailsHUD(false);
						if(BillboardAdvertizingUIManager.Instance.visible)
						{
							BillboardAdvertizingUIManager.Instance.Close();
						}
					};

					UIWidget StoryLock = listMenu.FindWidget("SPLockMini" + questTier) as UIWidget;
					StoryLock.visible = false;
					UIWidget TeamPlay = listMenu.FindWidget("Member" + questTier) as UIWidget;
					TeamPlay.visible = false;
					UIWidget SPLock = listMenu.FindWidget("SPLockMini" + questTier) as UIWidget;
					SPLock.visible = false;
					listMenu.FindWidget("StoryLockMini" + questTier).visible = false;
				}

				// Builds a one-face skin whose face covers the whole decal, using the decal's
				// current, possibly greyed, pixels.
				var customSkin = new UISkin();
				customSkin.name = "decalSkin" + questTier;
				customSkin.texture = new UnityEngine.Texture2D(quest.lfgDecal.width, quest.lfgDecal.height, quest.lfgDecal.format, false);
				customSkin.texture.SetPixels(quest.lfgDecal.GetPixels());
				// Texture2D.Apply uploads the SetPixels changes; without it the skin would draw
				// stale pixels.
				customSkin.texture.Apply();

				var customFace = new UIFace();
				customFace.name = "decal" + questTier;
				customFace.position = new Vector2(0, 0);
				customFace.size = new Vector2((float)quest.lfgDecal.width, (float)quest.lfgDecal.height);


				customSkin.faces = new List<UIFace>();
				customSkin.faces.Add(customFace);
				subPicture.Set(customSkin, "decal" + questTier);
				subPicture.SetDirty();
				// Restores the untouched pixels so the greyscale does not stay on the quest's own
				// decal for later displays.
				quest.lfgDecal.SetPixels(mUntouchedTexture.GetPixels());
				quest.lfgDecal.Apply();

				UIWidget questWidget = listMenu.FindWidget("Game" + questTier);
				questWidget.visible = true;
				// Texture2D objects are not freed by the garbage collector, so the temporary copy
				// is destroyed explicitly.
				UnityEngine.Object.Destroy(mUntouchedTexture);
			}
			else
			{
				Debug.LogWarning("quest is null or json data is missing");
			}
		}
	}

	public void HideNPCMenu()
	{
		npcQuestListMenu.visible = false;
	}

	/// <summary>
	/// Starts the search countdown and clears mProcessingQuest, since the create flow has reached
	/// its waiting stage.
	/// </summary>
	public void DisplayCountDown(MultiplayerQuest quest, int time)
	{
		mProcessingQuest = false;
		searchCountdownTimer.visible = true;

		mTimeWidget = searchCountdownTimer.FindWidget("Timer") as UITextArea;

		mTimer = new Timer(time, quest.groupReadyTimeoutInMs);
		mTimer.Arm();
		mSearchTimerQuest = quest;

		UIButton cancelTimer = searchCountdownTimer.FindWidget("Cancel1") as UIButton;
		USEventListener uSEL2 = cancelTimer.AddScript<USEventListener>();

		// Cancelling abandons the quest and clears the active multiplayer quest. Setting
		// mSearchTimerQuest to null stops OnUpdate from ticking this countdown.
		uSEL2.onMouseClick = delegate(UIWidget widget, KeyCode key, Vector2 pos)
		{
			widget.RemoveScript<USEventListener>();

			QuestManager.Instance.AbandonQuest(quest.playerQuestId, quest.template.oid, quest.parentLocationId, false);
			QuestManager.Instance.ClearActiveQuest(QuestType.Multiplayer);
			mSearchTimerQuest = null;
			HideCountDown();
		};
	}

	public void HideCountDown()
	{
		searchCountdownTimer.visible = false;
	}


	public void ShowGroupUI(MultiplayerQuest quest)
	{
		// The participant rule data goes to HandleParticipantStateZero, which rebuilds the
		// participants and then opens the member list.
		QuestManager.Instance.GetRuleInstanceData(quest.playerQuestId, quest.template.oid, quest.parentLocationId, "Character.Player.Participant", true, null, HandleParticipantStateZero, HandleServerError);
	}

	#region Private Methods
	private void DisplaySubscriptionPopup(UIWidget widget, UnityEngine.KeyCode key, UnityEngine.Vector2 pos)
	{
		// Closes the list through the cancel path first, so the HUD, the listener and the pause
		// are restored before the popup shows.
		if (mCloseMenu != null) CloseMainMenu(mCloseMenu, key, pos);
		BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.PrivateChat, "membership_button");
	}

	private void CloseMainMenu(UIWidget widget, UnityEngine.KeyCode key, UnityEngine.Vector2 pos)
	{
		HUDManager.Instance.ToggleMissionDetailsHUD(false);
		widget.RemoveScript<USEventListener>();
		HideNPCMenu();
		UnpausePlayer();
	}

	private void HandleParticipantStateZero(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		var requestBody = (GSFGetRuleInstanceDataSvc.GSFRequest)request.Body;
		var responseBody = (GSFGetRuleInstanceDataSvc.GSFResponse)response.Body;

		mProcessingQuest = false;
		MultiplayerQuest targetQuest = QuestManager.Instance.GetQuestByInstanceId(requestBody.instanceID) as MultiplayerQuest;
		if (targetQuest == null) return;

		// Participants are rebuilt from the response every time, so players who are no longer
		// under "Committed" drop out.
		targetQuest.participants.Clear();

		if (responseBody.property.childrenGroup.ContainsKey("Committed"))
		{
			foreach (GSFRuleProperty prop in responseBody.property.childrenGroup["Committed"])
			{
				if (prop.properties.ContainsKey("PlayerID"))
				{
					GSFOID playerOid = new GSFOID();
					// PlayerID arrives as a hexadecimal string; for example, "1A" converts to 26.
					playerOid.Set(Convert.ToInt64(prop.properties["PlayerID"], 16));
					targetQuest.AddParticipant(playerOid);
				}
			}
		}

		DisplayPlayerList(targetQuest);
	}


	public void DisplayPlayerList(MultiplayerQuest quest)
	{
		UIWidget list = groupMembers;
		list.visible = true;
		list.BringToFront();


		UITextArea questName = list.FindWidget("Game Title") as UITextArea;
		questName.text = quest.jsonData.FindChild("Task_Title").AsString();

		UIButton greenButton = list.FindWidget("Greenbutton") as UIButton;
		UIButton cancelButton = list.FindWidget("Cancel1") as UIButton;

		mTimeWidget = groupMembers.FindWidget("Timer") as UITextArea;
		// Replaces the shared timer with the start timeout, so any countdown that is still running
		// stops updating its own text.
		mTimer = new Timer(0, quest.startTimeoutInMs);
		mTimer.Arm();
		mGroupQuest = quest;

		DisplayPlayerNames(quest);


		USEventListener uSEL = greenButton.AddScript<USEventListener>();

		uSEL.onMouseClick = delegate(UIWidget widget, KeyCode key, Vector2 pos)
		{
			widget.RemoveScript<USEventListener>();
			quest.reEntry = false; //If from site, set to false, indicating the player is the first of group to hit start
			PreloadQuestInfo(quest);
		};

		USEventListener uSEL1 = cancelButton.AddScript<USEventListener>();

		uSEL1.onMouseClick = delegate(UIWidget widget, KeyCode key, Vector2 pos)
		{
			widget.RemoveScript<USEventListener>();
			QuestManager.Instance.AbandonQuest(quest.playerQuest.oid, quest.playerQuest.quest.oid,
				quest.parentLocationId, false);
			QuestManager.Instance.ClearActiveQuest(QuestType.Multiplayer);
			mGroupQuest = null;
			HidePlayerList();
		};
	}

	public void HidePlayerList()
	{
		groupMembers.visible = false;
	}

	/// <summary>
	/// Fills up to four name rows with checkmarks for players who have started; multiplayer quests
	/// of the Mobquest type are ignored.
	/// </summary>
	public void DisplayPlayerNames(QuestBase quest)
	{
		if (quest.questType == QuestType.Mobquest) return;

		UIWidget list = groupMembers;

		QuestParticipant[] participantList = new QuestParticipant[quest.participants.Count];

		// Rows follow the dictionary's enumeration order of participants.
		quest.participants.Values.CopyTo(participantList, 0);

		int k = 0;
		// k counts the rows already filled, so players who left leave no gap. With three
		// participants where the second has left, rows 0 and 1 get the first and third players and
		// rows 2 and 3 are hidden.
		for (int i = 0; i < Math.Min(quest.participants.Count, 4); i++)
		{
			if (!participantList[i].playerLeft)
			{
				UISubPicture playerCheckmark = list.FindWidget("Checkmark" + k) as UISubPicture;
				UITextArea playerLastName = list.FindWidget("PlayerLastName" + k) as UITextArea;

				playerLastName.text = participantList[i].playerName;
				playerLastName.visible = true;

				if (participantList[i].hasCalledStartQuest)
				{
					playerCheckmark.visible = true;
				}
				else
				{
					playerCheckmark.visible = false;
				}
				k++;
			}
		}

		// Hides every row that was not filled, clearing names left over from a previous, larger
		// group.
		for (int j = k; j < 4; j++)
		{
			UISubPicture playerCheckmark = list.FindWidget("Checkmark" + j) as UISubPicture;
			UITextArea playerLastName = list.FindWidget("PlayerLastName" + j) as UITextArea;

			playerCheckmark.visible = false;
			playerLastName.visible = false;
		}
	}

	private void BringToFront()
	{
		// Puts this frame at the head of the front frames unless it is already there, so calling
		// this every frame does not insert duplicates.
		if (UIManager.Instance.frontFrames == null || UIManager.Instance.frontFrames.Count == 0 || UIManager.Instance.frontFrames[0] != owner as UIFrame)
		{
			UIManager.Instance.InsertFrontFrameAt(owner as UIFrame, 0);
		}
	}
	private void RemoveFromFront()
	{
		// The frame is removed only when it heads the list or the list is empty.
		if (UIManager.Instance.frontFrames.Count == 0 || UIManager.Instance.frontFrames[0] == owner as UIFrame)
		{
			UIManager.Instance.RemoveFrontFrame(owner as UIFrame);
		}
	}
	#endregion
	public override void OnUpdate(bool dimensionsChanged)
	{
		// Only the first visible panel is raised, in the order member list, countdown, NPC list,
		// billboard.
		if (groupMembers.visible)
		{
			groupMembers.BringToFront();
			BringToFront();
		}
		else if (searchCountdownTimer.visible)
		{
			searchCountdownTimer.BringToFront();
			BringToFront();
		}
		else if (npcQuestListMenu.visible)
		{
			npcQuestListMenu.BringToFront();
			BringToFront();
		}
		else if(billboardMenu.visible)
		{
			billboardMenu.BringToFront();
			BringToFront();
		}
		else if(!groupMembers.visible && !searchCountdownTimer.visible && !npcQuestListMenu.visible && !billboardMenu.visible)
		{
			RemoveFromFront();
		}

		// Each frame updates the countdown text; when the timer elapses, the quest is marked
		// lfgReady and the countdown is hidden and cleared.
		if (mSearchTimerQuest != null && !mSearchTimerQuest.lfgReady)
		{
			if (mTimer.Elapsed)
			{
				mSearchTimerQuest.lfgReady = true;
				HideCountDown();
				mSearchTimerQuest = null;
			}
			mTimeWidget.text = mTimer.ToString();
		}

		// Uses the same timer and text widget as the countdown, which DisplayPlayerList has
		// already replaced.
		if (mGroupQuest != null)
		{
			if (mTimer.Elapsed)
			{
				HidePlayerList();
				mGroupQuest = null;
			}
			mTimeWidget.text = mTimer.ToString();
		}
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		// Each tag supplies one panel's widget name; other tags are ignored.
		if (node.TagIs("Npc Menu"))
			mNpcQuestListName = node.AsString();
		else if (node.TagIs("Billboard Menu"))
			mBillboardMenuName = node.AsString();
		else if (node.TagIs("Countdown Timer"))
			mSearchCountdownTimerName = node.AsString();
		else if (node.TagIs("Group Members"))
			mGroupMembersName = node.AsString();
	}

	#region SmartFox Event Handlers
	/// <summary>
	/// Matches the response to a listed quest by template oid, copies the server ids onto it and
	/// registers it. It then requests its "Timeout" rule data for GetLFGTimer and starts its reward
	/// sequence with the NPC name and skill.
	/// </summary>
	void CreateQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		var requestBody = (GSFCreateQuestSvc.GSFRequest)request.Body;
		var responseBody = (GSFCreateQuestSvc.GSFResponse)response.Body;

		bool createQuestSuccessful = false;

		foreach (MultiplayerQuest quest in mNPCQuestList)
		{
			if (requestBody.questID == quest.template.oid)
			{
				quest.isLocation = responseBody.isLocation;
				quest.playerQuestId = responseBody.playerQuestId; // Gets response from createquestsvc
				quest.subQuestMap = responseBody.subQuestMap;
				quest.parentLocationId = responseBody.parentLocationId;

				QuestManager.Instance.AddToQuestList(quest.playerQuestId, quest, true);

				QuestManager.Instance.GetRuleInstanceData(quest.playerQuestId, quest.template.oid, quest.parentLocationId, "Timeout", true, null, GetLFGTimer, HandleServerError);

				RewardSequenceAsyncManager.Instance.InitWithoutSyncedRewardSequence(quest.playerQuestId, mUIEntities[BuildingManager.BuildingJsonEntities.UINPCName], mUIEntities[BuildingManager.BuildingJsonEntities.UISkill]);

				createQuestSuccessful = true;
				break;
			}
		}

		// On success the flag stays set until GetLFGTimer or an error handler clears it.
		if (!createQuestSuccessful)
		{
			mProcessingQuest = false;
		}
	}

	void CreateErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		var requestBody = (GSFCreateQuestSvc.GSFRequest)request.Body;

		Debugger.LogError("Couldn't create quest " + requestBody.questID);

		mProcessingQuest = false;
	}

	/// <summary>
	/// Converts the second counts under "Committed" into milliseconds, so a Count of "30" becomes
	/// 30000. Any exception, such as a missing group or Count, a bad number or a null quest, lands
	/// in the catch, which clears the flag and leaves the list open.
	/// </summary>
	void GetLFGTimer(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		var requestBody = (GSFGetRuleInstanceDataSvc.GSFRequest)request.Body;
		var responseBody = (GSFGetRuleInstanceDataSvc.GSFResponse)response.Body;

		MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(requestBody.instanceID) as MultiplayerQuest;

		try
		{
			foreach (GSFRuleProperty prop in responseBody.property.childrenGroup["Committed"])
			{
				if (prop.components.Contains("GroupReady"))
				{
					string groupReadyTimeout = prop.properties["Count"];
					quest.groupReadyTimeoutInMs = int.Parse(groupReadyTimeout) * 1000;
				}
				else if (prop.components.Contains("Start"))
				{
					string startTimeout = prop.properties["Count"];
					quest.startTimeoutInMs = int.Parse(startTimeout) * 1000;
				}
			}

			// The accept request has no success callback; only a failure reaches
			// HandleServerError.
			QuestManager.Instance.AcceptQuest(quest.playerQuestId, quest.template.oid, quest.parentLocationId, null, HandleServerError);
			HideNPCMenu();
		}
		catch
		{
			Debug.Log("LFG - Timeout values not found");
			mProcessingQuest = false;
		}
	}

	void HandleServerError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		mProcessingQuest = false;
	}
	#endregion

	/// <summary>
	/// Queues the quest details and then the spawn item loads. Once the queue finishes, the
	/// callback turns the loaded spawn points into spawn items and calls StartQuest.
	/// </summary>
	public void PreloadQuestInfo(QuestBase quest)
	{
		Debug.Log("PreloadQuestInfo");

		LoadQueue queue = new LoadQueue(quest.playerQuestId + "SpawnLoader");
		queue.mCallback = delegate(LoadQueue loadq, bool cancelled, System.Object param)
		{
			if (!cancelled)
			{
				List<GSFSpawnedItem> spawnItems = new List<GSFSpawnedItem>();
				int spawnPointIndex = 0;
				foreach (KeyValuePair<GSFOID, SpawnItemSet> kvp in quest.spawnPoints)
				{

					if (kvp.Value.spawnAmount > 0)
					{
						for (int i = 0; i < kvp.Value.spawnAmount; i++)
						{
							GSFSpawnedItem item = new GSFSpawnedItem();
							item.itemID = kvp.Key;
							item.spawnPoint = spawnPointIndex + "_" + i;
							// Positions cycle through the spawn point's positions. With
							// spawnAmount 5 and two positions, items use positions 0, 1, 0, 1, 0,
							// and the spawn point names read "index_i", such as "1_3".
							item.position = AffinityConversion.ToAffinityObjectPosition(kvp.Value.Sps[i % kvp.Value.Sps.Length].position);
							spawnItems.Add(item);
						}
					}

					// The index advances for entries with no spawns too, so names keep each
					// entry's position in the dictionary.
					spawnPointIndex++;
				}

				Debug.Log("# of items passed to STARTQUEST: " + spawnItems.Count);

				// The quest keeps the items grouped by item id, while StartQuest receives the flat
				// list.
				quest.spawnItems = new Dictionary<GSFOID, List<GSFSpawnedItem>>();
				foreach (GSFSpawnedItem spawnedItem in spawnItems)
				{
					if (!quest.spawnItems.ContainsKey(spawnedItem.itemID))
					{
						quest.spawnItems.Add(spawnedItem.itemID, new List<GSFSpawnedItem>());
					}
					quest.spawnItems[spawnedItem.itemID].Add(spawnedItem);
				}

				LDScriptManager.Instance.RemoveUsedAnimationPlayerCollider();
				QuestManager.Instance.StartQuest(quest.playerQuestId, quest.template.oid, quest.parentLocationId, spawnItems);
			}
			else
			{
				Mouse.Instance.clickingEnabled = true;
				Debugger.LogError("Couldn't load spawn info for quest. " + quest.template.oid);
			}
		};

		LoadSpawnItems spawnLoader = new LoadSpawnItems(quest);
		spawnLoader.lastInQueue = true;

		queue.AddLoadCommand(new LoadQuestDetails(quest));
		queue.AddLoadCommand(spawnLoader);
	}
}
