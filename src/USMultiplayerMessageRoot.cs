/*
 * Shows the end-of-quest message for the active multiplayer quest and pauses the player while it
 * is up. OnPostInit reads the quest's award set and picks the "Win" or "Lose" widget, depending on
 * whether any money, experience or points award is present. It fills the chosen widget's text from
 * the quest's JSON and wires its first button to OnExit through the shared eventDelegate. OnExit
 * tears the screen down, unpauses the player and ends the quest, and OnDestroy unregisters the
 * delegate.
 */
using UnityEngine;

public class USMultiplayerMessageRoot : UIScript {

	MultiplayerQuest quest;
	Texture2D npcTexture;
	/// <summary>
	/// Static, so every instance of this script shares one delegate; each OnPostInit overwrites its
	/// fields before registering it, and OnDestroy unregisters it.
	/// </summary>
	public static EventDelegate eventDelegate = new EventDelegate();
	public USMultiplayerMessageRoot() 
	{
	}

	public override void OnPostInit(UIWidget widge)
	{
		
		quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
		if( quest == null )
		{
			Debugger.LogError( "Failed to get active multiplayer quest " );
			return;
		}

		HUDManager.Instance.ToggleMultiplayerReward(true);
		PausePlayer ();
		UIFrame myFrame = owner as UIFrame;
		
		if (myFrame != null) 
		{
			UIWidget award = myFrame.FindWidget ("Win");
			QuestManager.Instance.displayingAward = true;
			
			// -1 marks "no award of this kind"; if all three are still -1 after the loop, the task
			// is shown as lost.
			int money = -1;
			int experience = -1;
			int points = -1;

			
			if (quest != null && quest.awardSet != null) {
				foreach(GSFQuestAwardElement awardElement in quest.awardSet)
				{
					// Award elements whose OID maps to no stat type are skipped; a later element
					// of the same stat overwrites an earlier one.
					object statType = PlayerStatsUpdater.Instance.GetStatTypeFromOID(awardElement.oid);
					if( null != statType )
					{
						GSFPlayerStatsType.GSFValue statValue = (GSFPlayerStatsType.GSFValue)((int)statType);
						
						UnityEngine.Debug.Log("QUEST AWARD. TYPE: " + statValue.ToString() + " AMOUNT: " + awardElement.delta);
						
						switch (statValue)
						{
						case GSFPlayerStatsType.GSFValue.MONEY:
							
							money = awardElement.delta;
							
							break;
						case GSFPlayerStatsType.GSFValue.EXPERIENCE:
							
							experience = awardElement.delta;
							
							break;
						case GSFPlayerStatsType.GSFValue.POINTS:
							
							points = awardElement.delta;
							
							break;
							
						// ESTORE awards are matched but neither shown nor counted toward a win.
						case GSFPlayerStatsType.GSFValue.ESTORE:
							break;
						}
					}
				}
			}
			// No money, experience or points award: show "Lose" with the Task_Incomplete text,
			// then return before the "Win" setup below.
			if (experience == -1 && points == -1 && money == -1) 
			{			
				UIFrame myFrame2 = owner as UIFrame;
				if (myFrame2 != null) 
				{
					UIWidget noCrystals = myFrame2.FindWidget ("Lose");
					UIWidget crystals = myFrame2.FindWidget ("Win");
					noCrystals.visible = true;
					crystals.visible = false;
					
					UITextArea description = noCrystals.FindWidget("Event Description", true) as UITextArea;
					if (description != null)
					{
						description.text = quest.jsonData.FindChild ("Task_Incomplete").AsString();
					}
					
					UIButton button = FindButton(noCrystals);
					if (button != null) 
					{
						
						USEventDispatcher dispatcher = button.AddScript<USEventDispatcher>();

						// The delegate registered below listens for "CosmicCrystalsMessage:
						// Click", the name this dispatcher node carries plus ": Click", and its
						// callback is OnExit.
						TreeNode node = new TreeNode("Event", "CosmicCrystalsMessage");
						dispatcher.OnSerializeFrom(node);
						
						eventDelegate.eventName = "CosmicCrystalsMessage: Click";
						eventDelegate.callback = OnExit;
						eventDelegate.param = null;
						
						EventReceiver.RegisterEvent(eventDelegate);
						
					}
					if (npcTexture == null)
					{
						UIPicture picture = noCrystals.FindWidget ("NPC Placeholder", true) as UIPicture;
						if (picture != null) {
							// An empty UIImage leaves the NPC placeholder untouched.
							if (quest.UIImage != string.Empty)
								picture.LoadTexture (quest.UIImage, null, null);
						}
					}
				}
				return;
			}
			UIFrame myFrame3 = owner as UIFrame;
			if (myFrame3 != null) 
			{
				UIWidget  noCrystals = myFrame3.FindWidget ("Lose");
				UIWidget crystals = myFrame3.FindWidget ("Win");
				noCrystals.visible = false;
				crystals.visible = true;
				
				UITextArea description = crystals.FindWidget("Event Description", true) as UITextArea;
				if (description != null)
				{
					description.text = quest.jsonData.FindChild ("Task_Complete").AsString();
				}
				
				UIButton button = FindButton(crystals);
				if (button != null)
				{
					USEventDispatcher dispatcher = button.AddScript<USEventDispatcher>();
					
					TreeNode node = new TreeNode("Event", "CosmicCrystalsMessage");
					dispatcher.OnSerializeFrom(node);
					
					eventDelegate.eventName = "CosmicCrystalsMessage: Click";
					eventDelegate.callback = OnExit;
					eventDelegate.param = null;
					
					EventReceiver.RegisterEvent(eventDelegate);
					
				}
				
			}
			if (npcTexture == null)
			{
				UIPicture picture = award.FindWidget ("NPC Placeholder", true) as UIPicture;
				if (picture != null) {
					if (quest.UIImage != string.Empty)
						picture.LoadTexture (quest.UIImage, null, null);
				}
			}
			
		}
		
	}

	
	public override void OnDestroy() 
	{
		base.OnDestroy();
		
		EventReceiver.UnregisterEvent(eventDelegate);
	}
	
	
	/// <summary>
	/// Button callback; param is unused. Hides the multiplayer reward HUD and destroys this frame,
	/// then unpauses the player and ends the quest.
	/// </summary>
	void OnExit(object param)
	{
		
		HUDManager.Instance.ToggleMultiplayerReward(false);
		// remove screen
		UIFrame myFrame = owner as UIFrame;
		if (myFrame != null) {
			myFrame.DestroySelf();
		}
		
		UnpausePlayer ();
		EndQuest ();
	}
	
	/// <summary>
	/// Detaches the quest prop only if a quest was found, but always broadcasts
	/// returnToGameZoneEvent with true.
	/// </summary>
	void EndQuest()
	{
		if( quest != null )
			quest.DetachQuestProp();
		
		NotificationService<bool>.Notify(MultiplayerQuestController.returnToGameZoneEvent, true);
	}
	
	/// <summary>
	/// Depth-first search that returns the first UIButton in child order. A button's own children
	/// are not searched, and a null node or null child list yields null.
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
	
	/// <summary>
	/// Sets both PlayerController pause flags and pauses the mini-game; UnpausePlayer reverses all
	/// three and also clears ignoreVelocity on the live player, if there is one.
	/// </summary>
	private void PausePlayer()
	{
		PlayerController.isPaused = true;
		PlayerController.IsUIPaused = true;
		MiniGameManager.Instance.PauseGame();
	}
	
	private void UnpausePlayer()
	{
		PlayerController.isPaused = false;
		PlayerController.IsUIPaused = false;
		if (PlayerController.Instance != null)
		{
			PlayerController.Instance.ignoreVelocity = false;
		}
		MiniGameManager.Instance.UnpauseGame();
	}
}
