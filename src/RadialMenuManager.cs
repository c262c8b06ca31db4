/*
 * Turns mouse presses, releases and drags into a chain of mouse-state objects that call back into
 * CreateRadialType, which opens a radial menu, switches to the builder orbit camera or runs NPC
 * interaction. Menus are loaded as layout assets asynchronously, then placed each LateUpdate at
 * the screen projection of a point above the selected object or the player. A separate talk camera
 * is driven by ActivateCamera and DeactivateCamera: the first saves the culling mask, pauses the
 * player and hides names, and the second restores all of that, so the two must be paired. The
 * singleton instance, the selection, the current mouse state and the button state are shared by
 * all of these paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadialMenuManager : MonoBehaviour
{
	public enum RadialType : int { Player, P2P, NPC, WorldObject, Builder, None };
	public enum MouseButtonState : int { Dragged, Released, Clicked, None }
	
	// Value should be such that EntityName shows up ok, factors in player height and a bit more
	private const float cCharacterHeight = 0.55f;
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable only when it still points at this component.
	/// </summary>
	private static RadialMenuManager mInstance;
	/// <summary>
	/// Replaced by a new click, release or drag state on each transition and ticked every
	/// LateUpdate; it is null until the first press.
	/// </summary>
	private MouseState mMouseState;
	private GameObject mSelectedObj;
	/// <summary>
	/// Keeps the last non-null selection, so the talk camera can still target something after
	/// selectedObj has been cleared.
	/// </summary>
	private GameObject mLastSelectedObj;
	/// <summary>
	/// Object whose Properties.clickable was switched off by ActivateCamera; DeactivateCamera uses
	/// it to switch clicking back on.
	/// </summary>
	private GameObject mActiveObj;
	private RadialMenu mCurrentMenu;
	private Properties mScript;
	private AngleViewCamera mCamScript;
	/// <summary>
	/// Clicked on press, Dragged once a drag starts, Released on release; LateUpdate drops a
	/// Released state back to None when the mouse state goes inactive.
	/// </summary>
	private MouseButtonState mButtonState = MouseButtonState.None;
	/// <summary>
	/// Copied into each new state's previousMouseState, so a state can see which transition came
	/// before it.
	/// </summary>
	private MouseButtonState mPrevButtonState = MouseButtonState.None;
	/// <summary>
	/// While set, any key press in Update closes the talk camera.
	/// </summary>
	private bool mTalkMode = false;
	/// <summary>
	/// Culling mask saved just before ActivateCamera strips layers; DeactivateCamera writes it back
	/// unchanged.
	/// </summary>
	private int mCullingMask;
	private bool mBuilderToggle;
	private bool mBuilderMovement;
	private bool mFirstClickCreate = false;
	/// <summary>
	/// True from DisplayMenu until OnLayoutLoadComplete runs.
	/// </summary>
	private bool mDownloadLayout = false;
	
	/// <summary>
	/// Asset paths handed to DownloadManager.LoadAsset by DisplayMenu.
	/// </summary>
	private string mPlayerLayout = "UI/Layouts/RadialMenu_Player_Layout.txt";
	private string mObjectLayout = "UI/Layouts/RadialMenu_Object_Layout.txt";
	private string mP2PLayout = "UI/Layouts/RadialMenu_P2P_Layout.txt";
	/// <summary>
	/// Keys handed to NPCController.ShowChatBubbleOnly for the locked and normal talk bubbles.
	/// </summary>
	private string mNPCIsLocked = "NPCIsLocked";
	private string mTalkBubble = "NPCtalkbubble";
	public float objectRotateSpeed = 10;
	public bool startedCreatingBuilderMenu = false;
	
	public static RadialMenuManager Instance { get { return mInstance; } }
	
	/// <summary>
	/// A null assignment clears the current selection but leaves mLastSelectedObj as it was.
	/// </summary>
	public GameObject selectedObj
	{
		get { return mSelectedObj; }
		set
		{
			mSelectedObj = value;			
			if (value != null)
			{
				mLastSelectedObj = value;
			}
		}
	}
	
	/// <summary>
	/// The getter returns null when there is no mouse state, but the setter writes straight
	/// through, so a mouse state must already exist before setting.
	/// </summary>
	public GameObject draggingObject
	{
		get { return mMouseState != null ? mMouseState.movingObject : null; }
		set {mMouseState.movingObject = value;}
	}

	public GameObject gameObjectUnderMouse
	{
		get { return mMouseState != null ? mMouseState.gameObjectUnderMouse : null; }
		set {mMouseState.gameObjectUnderMouse = value;}		
	}

	public bool builderToggle
	{
		get
		{
			return mBuilderToggle;
		}
		set
		{
			mBuilderToggle = value;
		}
	}
	
	public bool builderMovement
	{
		get
		{
			return mBuilderMovement;
		}
		set
		{
			mBuilderMovement = value;
		}
	}
	
	public Properties currentScript
	{
		get
		{
			return mScript;
		}
		set
		{
			mScript = value;			
		}
	}

	public RadialMenu activeMenu
	{
		get
		{
			return mCurrentMenu;
		}
		set
		{
			mCurrentMenu = value;			
		}
	}
	
	public AngleViewCamera camScript
	{
		get
		{
			return mCamScript;
		}
		set
		{
			mCamScript = value;
		}
	}
	
	public bool firstClickCreate
	{
		get
		{
			return mFirstClickCreate;
		}
		set
		{
			mFirstClickCreate = value;
		}
	}
	
	public bool downloadLayout
	{
		get
		{
			return mDownloadLayout;
		}
		set
		{
			mDownloadLayout = value;
		}
	}
    
    /// <summary>
    /// Replaces any earlier instance, makes this component the singleton and registers the mouse
    /// handlers.
    /// </summary>
    void OnEnable()
    {
        if (mInstance != null)
        {
            Debug.LogWarning("Another instance of the RadialMenuManager is already present!");
            DestroyImmediate(mInstance);
        }
        
        mInstance = this;
		SetActive(true);
    }
	
    /// <summary>
    /// Closes the open menu only when this is the registered instance, then destroys the current
    /// menu and unregisters the mouse handlers.
    /// </summary>
    void OnDisable()
    {
        if (mInstance == this)
        {
			if (mInstance.activeMenu != null)
			{
				mInstance.activeMenu.Close();
			}
            mInstance = null;
        }
		
		if (mCurrentMenu != null)
		{
			mCurrentMenu.DestroySelf();
		}
		
		SetActive(false);
    }

	/// <summary>
	/// The same ids used to add the handlers are used to remove them, so both branches must keep
	/// them in step.
	/// </summary>
	public void SetActive(bool state)
	{		
		if (state)
		{
			Mouse.Instance.AddOnButton(11999, OnMouseButton);
			Mouse.Instance.AddOnMove(11998, OnMouseMove);	
		}
		else
		{
			Mouse.Instance.RemoveOnMove(11998);
			Mouse.Instance.RemoveOnButton(11999);						
		}
	}
	
	public void Update ()
	{
		// Passing true skips the cinematic hand-off in DeactivateCamera, so the camera is released
		// at once.
		if (mCamScript != null && Input.anyKeyDown && mTalkMode)
		{
			Instance.DeactivateCamera(true);
			mTalkMode = false;
		}
		
		if (mCurrentMenu != null)
		{
			if (PlayerController.Instance != null)
			{
				// A squared speed above 1 means moving faster than 1 unit per second; for example
				// a velocity of (0.8, 0, 0.8) gives 1.28 and closes the menu.
				if (PlayerController.Instance.GetComponent<Rigidbody>().velocity.sqrMagnitude > 1.0f)
				{					
					mCurrentMenu.Close();
					return;
				}
			}			
			
			// When the mouse focuses a widget outside the menu, the menu is destroyed unless the
			// mouse is inside the "Free Toggle" widget; if that widget is not found, the menu
			// stays.
			if (UIManager.Instance.mouseFocusWidget != mCurrentMenu.owner && 
				UIManager.Instance.mouseFocusWidget != null && 
				!UIManager.Instance.mouseFocusWidget.IsChildOf(mCurrentMenu.owner))
			{
				UIWidget widget = UIManager.Instance.root.FindWidget("Free Toggle");
				if (widget != null)
				{
					// Dividing by resolutionScale converts the screen position into UI coordinates
					// before the hit test.
					if (!widget.region.rect.Contains(Mouse.Instance.position/UIManager.Instance.resolutionScale))
					{
						mCurrentMenu.owner.DestroySelf();
					}					
				}
			}
		}
    }
    
    /// <summary>
    /// Runs after movement updates, so the menu follows the object in the same frame.
    /// </summary>
    void LateUpdate()
    {
        if (mCurrentMenu is NPCRadialMenu || 
			mCurrentMenu is PlayerToPlayerRadialMenu || 
			selectedObj != null)
        {
            PositionRadialMenu();
        }
		
		if (mCurrentMenu is BuilderRadialMenu)
		{
			// While the builder menu is under the mouse, the object references are cleared so the
			// mouse state cannot grab world objects behind the menu.
			if ((mCurrentMenu as BuilderRadialMenu).isMouseOver())
			{
				mMouseState.movingObject = null;
				mMouseState.gameObjectUnderMouse = null;
			}
		}
		
		if (mMouseState != null && !PlayerController.IsUIPaused)
		{
			mMouseState.Update();
			
			// Clicked and Dragged persist until a release arrives; only an inactive Released or
			// None state falls back to None.
			if (!mMouseState.Active &&
				mButtonState != MouseButtonState.Clicked &&
				(mButtonState != MouseButtonState.Dragged))	// if mouse is down, but no longer active
			{
				mButtonState = MouseButtonState.None;
			}
		}
    }

	/// <summary>
	/// Simulates a left click on the current selection at the current mouse position, without the
	/// UI and zone map checks that OnMouseButton applies.
	/// </summary>
	public void TriggerMouseClick(bool isDown)
	{
		// A press starts a click only from None; any other call with an existing state is treated
		// as a release, even a second press.
		if (isDown && mButtonState == MouseButtonState.None)
		{
			mFirstClickCreate = false;
			mMouseState = new MouseStateClick(CreateRadialType);
			mMouseState.previousMouseState = mPrevButtonState;
			mButtonState = MouseButtonState.Clicked;
			mPrevButtonState = mButtonState;
			mMouseState.position = Mouse.Instance.position;
			mMouseState.key = KeyCode.Mouse0;
			mMouseState.gameObjectUnderMouse = this.selectedObj;
			mMouseState.holdingTime = Time.time;				
			mMouseState.Active = true;
		}
		else if (mMouseState != null)
		{
			// The dragged object is carried into the release state, and the object pressed on is
			// kept in gameObjDuringMouseDown so the release can compare both.
			GameObject movingObj = mMouseState.movingObject;
			MouseStateRelease releaseState = new MouseStateRelease(CreateRadialType);
			releaseState.gameObjDuringMouseDown = mMouseState.gameObjectUnderMouse;
			mMouseState = releaseState;
			mMouseState.movingObject = movingObj;
			mMouseState.gameObjectUnderMouse = this.selectedObj;
			mMouseState.previousMouseState = mPrevButtonState;
			mButtonState = MouseButtonState.Released;
			mPrevButtonState = mButtonState;
			mMouseState.position = Mouse.Instance.position;
			mMouseState.key = KeyCode.Mouse0;
			mMouseState.Active = true;
		}
	}
	
	/// <summary>
	/// Returns false on every path.
	/// </summary>
	bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		if (UIManager.Instance.widgetUnderMouse != null)
		{
			// Releasing over UI while carrying a builder object marks it as dropped outside,
			// removes its movable component and resets the static first-click flag.
			if (mMouseState != null && 
				mMouseState.gameObjectUnderMouse != null &&
				mMouseState.gameObjectUnderMouse.GetComponent<BuilderMovableObject>() != null)
			{
				mMouseState.gameObjectUnderMouse.GetComponent<BuilderMovableObject>().isDropedOutside = true;
				Destroy(mMouseState.gameObjectUnderMouse.GetComponent<BuilderMovableObject>());	
				MouseState.mFirstClick = false;
			}
			
			return false; // don't launch a radial if our mouse is down on UI
		}
		else if ( ZoneMap.Instance.enabled )
		{
			return false; // don't launch a radial if zonemap is open.
		}

		if (isDown && mButtonState == MouseButtonState.None)
		{
			mFirstClickCreate = false;
			mMouseState = new MouseStateClick(CreateRadialType);
			mMouseState.previousMouseState = mPrevButtonState;
			mButtonState = MouseButtonState.Clicked;
			mPrevButtonState = mButtonState;
			mMouseState.position = pos;
			mMouseState.key = key;
			mMouseState.gameObjectUnderMouse = Mouse.Instance.gameObjectUnderMouse;
			mMouseState.holdingTime = Time.time;				
			mMouseState.Active = true;
		}
		else if (mMouseState != null)
		{
			GameObject movingObj = mMouseState.movingObject;
			MouseStateRelease releaseState = new MouseStateRelease(CreateRadialType);
			releaseState.gameObjDuringMouseDown = mMouseState.gameObjectUnderMouse;
			mMouseState = releaseState;
			mMouseState.movingObject = movingObj;
			mMouseState.gameObjectUnderMouse = Mouse.Instance.gameObjectUnderMouse;	
			mMouseState.previousMouseState = mPrevButtonState;
			mButtonState = MouseButtonState.Released;
			mPrevButtonState = mButtonState;
			mMouseState.position = pos;
			mMouseState.key = key;
			mMouseState.Active = true;
		}
		return false;
	}
	
	bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		// A drag needs the button held after a click, a non-zero delta and one of the three
		// builder edit modes.
		if (dragging && mButtonState == MouseButtonState.Clicked && delta.magnitude != 0)
		{
			if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Builder ||
				BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom ||
				BuilderOptions.Instance.editMode == BuilderOptions.EditMode.GroundSelect)
			{
				// The drag state is created once per drag; position and delta are recorded only
				// then, and later moves just keep it active.
				if (!(mMouseState is MouseStateDrag))
				{
					GameObject movingObj = mMouseState.movingObject;
					mMouseState = new MouseStateDrag(CreateRadialType);
					mMouseState.movingObject = movingObj;
					mMouseState.previousMouseState = mPrevButtonState;
					mButtonState = MouseButtonState.Dragged;
					mPrevButtonState = mButtonState;
					mMouseState.position = pos;
					mMouseState.delta = delta;
					
					// The object to move is the selection first, then the object carried from the
					// click, then whatever is under the mouse.
					if (selectedObj != null)
					{
						mMouseState.movingObject = selectedObj;
					}
					else if (mMouseState.movingObject == null)
						mMouseState.movingObject = Mouse.Instance.gameObjectUnderMouse;
						
					mMouseState.gameObjectUnderMouse = Mouse.Instance.gameObjectUnderMouse;
				}
				mMouseState.Active = true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Passed into every mouse state, which decides which type to request.
	/// </summary>
	void CreateRadialType(RadialType type)
	{		
		switch (type)
		{
			case (RadialType.Player):
			{
				// The player menu is not shown while the player is walking forward or backward.
				if (PlayerController.Instance.forwardMovement || PlayerController.Instance.backwardMovement)
				{
					return;
				}
				DisplayMenu(mPlayerLayout);
			} break;
			case (RadialType.Builder):
			{
				// Ground-select and edit-room modes keep their current camera; other builder modes
				// switch to the orbit camera.
				if (BuilderOptions.Instance.editMode != BuilderOptions.EditMode.GroundSelect &&
					BuilderOptions.Instance.editMode != BuilderOptions.EditMode.EditRoom)
				{
					OrbitCamera script = FindObjectOfType(typeof(OrbitCamera)) as OrbitCamera;
					CameraController.Instance.Activate(script);
				}
			} break;
			case (RadialType.NPC):
			{
				// Resolves the clicked NPC from a task trigger (keeping the previous value when it
				// returns none), an action trigger or the NPC's own controller.
				if (selectedObj != null && selectedObj.GetComponent<TriggerNPCTask>() != null)
				{
					NPCController otherScript = selectedObj.GetComponent<TriggerNPCTask>().GetOtherNPCController();
					NPCController.clikedNPC = otherScript ? otherScript : NPCController.clikedNPC;
				}
				else if (selectedObj != null && selectedObj.GetComponent<TriggerNPCAction>() != null)
				{
					NPCController.clikedNPC = selectedObj.GetComponent<TriggerNPCAction>().script;
				}
				else if (selectedObj != null && selectedObj.GetComponent<NPCController>() != null)
				{
					NPCController.clikedNPC = selectedObj.GetComponent<NPCController>();
				}
				
				// Any of these conditions blocks the interaction; the chain below only logs the
				// first one that matches.
				if ((UIManager.Instance.widgetUnderMouse != null) ||
					USNpcTeleport.Active || LDScriptManager.Instance.playerMounted || 
					SeasonalGamesManager.Instance.waitingForAward || 
					HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MissionDetails |
													  HUDManager.MenuState.Fishing | 
													  HUDManager.MenuState.FishingReward) ||
					FishingGameState.fishingUIActive)
				{				
					if (UIManager.Instance.widgetUnderMouse != null)
						Debug.Log ("Clicked on NPC: Widget under mouse");
					else if (USNpcTeleport.Active)
						Debug.Log ("Clicked on NPC: Teleport is active");
					else if (LDScriptManager.Instance.playerMounted)
						Debug.Log ("Clicked on NPC: Player mounted");
					else if (SeasonalGamesManager.Instance.waitingForAward)
						Debug.Log ("Clicked on NPC: Waiting for award");	
					else if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MissionDetails |
																HUDManager.MenuState.Fishing | 
																HUDManager.MenuState.FishingReward))
						Debug.Log ("Clicked on NPC: Mission or fishing UI");
					else 
						Debug.Log ("Clicked on NPC: Fishing UI is active");
				}
				else
				{
					PlayerControllerCamera camScript = (PlayerControllerCamera)FindObjectOfType(typeof(PlayerControllerCamera));
					if (camScript != null)
					{
						// Rejects clicks that land above the NPC's capsule; for example an NPC at
						// y 0 with height 2 and a click point at y 2.5 is rejected, and the break
						// leaves the switch.
						Vector3 distance = CameraManager.Instance.activeCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, camScript.dollyDistance));
						CapsuleCollider capsuleCollider = selectedObj.GetComponentInChildren<CapsuleCollider>();
						if (capsuleCollider != null)
						{
							if (distance.y > selectedObj.transform.position.y + capsuleCollider.height)
							{
								Debug.Log ("Clicked on NPC: Wrong capsule collider");
								break;
							}
						}
					}
					
					GameObject Obj = Instance.selectedObj;
					NPCController script = Obj.GetComponent<NPCController>();
					// Members-only NPCs show an advert instead of any interaction.
					if (script != null && script.taskIcon == NPCController.TaskIcon.MembersOnly)
					{
						Debug.Log ("Clicked on NPC: Members only");
						BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.NPCRelationship, "locked_NPC");
						return;
					}
					
					string level = null;
					string unlockRibbon = null;
					bool lockedNPC = false;
					// Reads lock and rule data only when the NPC has a controller and the map
					// holds its entry.
					if (script != null && NPCManager.Instance.npcMap.Count > 0)
					{
						GSFNPC npc;
						NPCManager.Instance.npcMap.TryGetValue(script.currentNpc, out npc);
						if (npc != null && npc.ruleProperty != null)
						{
							// FindRule returns a value only for unsatisfied rules, so a non-null
							// unlockRibbon means an unmet level rule and a non-null level means an
							// unmet tier rule.
							unlockRibbon = FindRule(npc.ruleProperty, "Map|RuleSets|Rules|Expression=Counter.Level");
							level = FindRule(npc.ruleProperty, "Map|RuleSets|Rules|Expression=Tier");
						}
						lockedNPC = npc != null && npc.locked;
					}
					
					PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
					// Checked in order: another task or a mission is in progress; this NPC is the
					// GoToNpc target; the NPC offers a new quest; a level lock; a plain talk
					// bubble. The later branches only log.
					if (script != null && (TaskController.Instance.currentTask != null && (TaskController.Instance.currentTask.NpcController != script || TaskController.Instance.currentTask.Status != Task.StatusType.GoToNpc) || TaskController.Instance.currentMission != null)) //npc task details dialog is up
					{
						// Shows the in-progress reply only when this NPC allows tasks, the task is
						// not completed and no cinematic object is pending.
						if (script.allowTasks && TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.Status != Task.StatusType.Completed &&
							(TaskController.Instance.currentPlayerTask == null || string.IsNullOrEmpty(TaskController.Instance.currentPlayerTask.CinematicObject)))
						{
							script.AlreadyInProgress();
						}
						else
						{
							Debug.Log ("Clicked on NPC: Task active");
						}
					}
					else if (script != null && TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.NpcController == script && TaskController.Instance.currentTask.Status == Task.StatusType.GoToNpc) //currently on mission asking for reward or go deliver
					{
						// The reward starts here unless the task requires teleporting back for it.
						if (!TaskController.Instance.viewingTask.TeleportBackForReward)
						{
							RewardSequenceManager.Instance.Begin();
						}
						else
						{
							Debug.Log ("Clicked on NPC: Need to teleport");
						}
					}
					
					///NPC has new mission
					else if (script != null && script.quest != null && !script.autoTrigger &&
						     script.allowTasks)
					{
						TaskController.Instance.AskTask(script.quest);
					}
					else if (script != null && unlockRibbon != null && level == null)
					{		
						script.ShowChatBubbleOnly(mNPCIsLocked);
					}
					else if (script != null && !lockedNPC)
					{
						script.ShowChatBubbleOnly(mTalkBubble);
					}
					else if (script == null)
					{
						Debug.Log ("Clicked on NPC: Script is null");
					}
					else if (script.quest == null)
					{
						Debug.Log ("Clicked on NPC: Script quest is null");
					}
					else if (script.autoTrigger)
					{
						Debug.Log ("Clicked on NPC: Script quest is null");
					}
					else if (!script.allowTasks)
					{
						Debug.Log ("Clicked on NPC: Tasks not allowed");
					}															
					else
					{
						Debug.Log ("Clicked on NPC: Unknown");
					}
				}
			} break;
			case (RadialType.P2P):
			{
				DisplayMenu(mP2PLayout);
			} break;
			case (RadialType.WorldObject):
			{								
				DisplayMenu(mObjectLayout);
			} break;
			case (RadialType.None):
			{
				// do nothing
			} break;
		}
	}

	// recursively walk the rule groups along the '|' separated path and return the
	// value of a matching rule that is not satisfied.
	string FindRule(GSFRuleProperty ruleProperty, string ruleName)
	{
		string ruleValue = null;
		
		// The name counts as a leaf when it has no '|' after position 0; if properties is null, it
		// falls through to the child search instead.
		if (ruleName.IndexOf("|") <= 0 && ruleProperty.properties != null)
		{
			string metric = ruleName;
			string value = string.Empty;
			// With no '=', the expected value stays empty, so the property must be an empty string
			// to match.
			if (ruleName.IndexOf("=") > 0)
			{
				metric = ruleName.Substring(0, ruleName.IndexOf("="));
				value = ruleName.Substring(ruleName.IndexOf("=") + 1);
			}
		
			// For "Expression=Counter.Level" the metric is "Expression" and the expected value is
			// "Counter.Level"; a match also needs "Satisfied" to be "false".
			if (ruleProperty.properties.TryGetValue(metric, out ruleValue) && ruleValue.Equals(value))
			{
				string satisfied;
				if (ruleProperty.properties.TryGetValue("Satisfied", out satisfied) && 
					satisfied.Equals("false"))
				{
					// The returned value equals the expected value, so callers learn only that an
					// unsatisfied match exists.
					return ruleValue;
				}
			}
		}
		else if (ruleProperty.childrenGroup != null)
		{
			foreach (KeyValuePair<string, List<GSFRuleProperty>> child in ruleProperty.childrenGroup)
			{
				foreach (GSFRuleProperty node in child.Value)
				{
					string ruleSetName = ruleName;
					
					// For "Map|RuleSets|Rules|Expression=Tier" the first segment is "Map"; every
					// node under the group with that key is searched with the rest of the path,
					// and the first hit is returned.
					if (ruleName.IndexOf("|") > 0)
					{
						ruleSetName = ruleName.Substring(0, ruleName.IndexOf("|"));
					}

					if (ruleSetName.Equals(child.Key))
					{
						ruleValue = FindRule(node, ruleName.Substring(ruleName.IndexOf("|")+1));
					}
					
					if (ruleValue != null)
					{
						return ruleValue;
					}
				}
			}
		}
		
		return null;
	}
	
    /// <summary>
    /// Skipped in free-play mode while the billboard is visible; otherwise the layout loads
    /// asynchronously and the click sound plays at once.
    /// </summary>
    void DisplayMenu(string layout)
    {
		if (GameSettings.isFreePlayMode && BillboardAdvertizingUIManager.Instance.visible)
			return;
		
		mDownloadLayout = true;
        DownloadManager.LoadAsset(layout, OnLayoutLoadComplete, typeof(TreeNode));
		SoundManager.Instance.PlayMapped("Default:onMouseClick", SoundManager.VolumeSource.Sounds, null);
    }
    
    /// <summary>
    /// A load that finishes after the selection was cleared is discarded; otherwise the layout is
    /// built into the UI before the current menu is wired up.
    /// </summary>
    void OnLayoutLoadComplete(string path, object treeNode, object param)
    {
		mDownloadLayout = false;
        if (mSelectedObj == null)
        {
            return;
        }

        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        
        if (mCurrentMenu != null)
        {
            PositionRadialMenu();
            mCurrentMenu.SetCallBacks();
			mCurrentMenu.SetUpInterface();
			
			// For builder items, roof decorations change the Move button's state and windows, wall
			// decorations and doors change the RotateHorizontal button's state.
			if (mCurrentMenu is BuilderRadialMenu)
			{
				ItemBase item = null;
				
				if (RadialMenuManager.Instance.selectedObj.GetComponent<PlaceableYardObject>() != null)
				{
					item = RadialMenuManager.Instance.selectedObj.GetComponent<PlaceableYardObject>().parentObject;
				}
				else if (RadialMenuManager.Instance.selectedObj.GetComponent<PlaceableMazeItem>() != null)
				{
					item = RadialMenuManager.Instance.selectedObj.GetComponent<PlaceableMazeItem>().parentObject;
				}
				
				if (item != null && item.categories.Contains(ItemType.RoofDecoration))
				{
					UIButton moveButton = mCurrentMenu.owner.FindWidget("Move") as UIButton;
					if (moveButton != null)
					{
						moveButton.SetState(UIButton.State.Enabled, false);
					}
				}
				else if (item != null)
				{
					if (item.categories.Contains(ItemType.Window) ||
						item.categories.Contains(ItemType.WallDecoration) ||
						item.categories.Contains(ItemType.Door))
					{
						UIButton rotateHorButton = mCurrentMenu.owner.FindWidget("RotateHorizontal") as UIButton;
						rotateHorButton.SetState(UIButton.State.Enabled, false);
					}
				}
			}
            else if (mCurrentMenu is NPCRadialMenu)
            {
                if (selectedObj != null)
                {
			        NPCController script = selectedObj.GetComponent<NPCController>();
			        if (script != null)
			        {
                        mCurrentMenu.DisplayPortrait(script.portrait);			        
			        }
                }
            }
            else if (mSelectedObj != null)
            {
                // Other menus get a snapshot projection on the selection, which is given the
                // RadialMask.png mask and calls DisplayPortrait with its result.
                SnapShotProjection projection = mSelectedObj.AddComponent<SnapShotProjection>();
                if (projection != null)
                {
                    projection.playerId = mCurrentMenu.playerId;
                    projection.CreateProjection("RadialMask.png", mCurrentMenu.GetSubPictureRect(), 
                                                 mCurrentMenu.DisplayPortrait);
                }
            }
        }
    }
    
    /// <summary>
    /// Uses the avatar's RadialMenuPosition when present; otherwise it takes the selected object's
    /// position, not the avatar's, raised by cCharacterHeight.
    /// </summary>
    Vector3 GetAvatarRadialMenuPosition(GameObject avatar)
    {
        RadialMenuPosition positioner = avatar.GetComponent<RadialMenuPosition>();
        if (positioner)
        {
            positioner.UpdateRadialMenuPosition();
            return positioner.radialMenuPosition;
        }
        else
        {
            Vector3 guess = mSelectedObj.transform.position;
            guess.y += cCharacterHeight;
            return guess;
        }
    }
    
    void PositionRadialMenu()
    {
        if (mSelectedObj == null || CameraManager.Instance.activeCamera == null)
        {
            return;
        }
        
        Vector3 position = new Vector3(0, 0, 0);
        Vector3 worldPos;
        // NPC and player-to-player menus, and a selection of the player itself, are anchored at
        // the player; with ignoreAvatarLayer the anchor moves 1 unit along the main camera's
        // forward.
        if (PlayerController.Instance != null &&
            (mCurrentMenu is NPCRadialMenu || 
             mCurrentMenu is PlayerToPlayerRadialMenu || 
             mSelectedObj == PlayerController.Instance.gameObject))
        {
            worldPos = PlayerController.Instance.transform.position;
			if (Mouse.Instance.ignoreAvatarLayer)
				worldPos = PlayerController.Instance.transform.position +
				           Camera.main.gameObject.transform.rotation * Vector3.forward;
        }
        else
        {
            worldPos = mSelectedObj.transform.position;
        }

        // For a player at (10, 0, 5) the anchor becomes (10, 0.55, 5) before projection; the
        // screen depth is dropped.
        worldPos.y += cCharacterHeight;

        position = CameraManager.Instance.activeCamera.WorldToScreenPoint(worldPos);
        if (mCurrentMenu != null)
        {
            mCurrentMenu.PositionRadial(new Vector2(position.x, position.y));
        }
    }
    
    /// <summary>
    /// Sets the selection and passes on to the talk-mode overload.
    /// </summary>
    public void ActivateCamera(Vector3 offset, float angleOffset, bool talkMode, GameObject selected)
    {
        mSelectedObj = selected;
        ActivateCamera(offset, angleOffset, talkMode);
    }
    
    /// <summary>
    /// Records talk mode and passes on to the overload that does the work.
    /// </summary>
    public void ActivateCamera(Vector3 offset, float angleOffset, bool talkMode)
    {
        mTalkMode = talkMode;
		ActivateCamera(offset, angleOffset, -1.0f);
    }
	
	public void ActivateCamera(Vector3 offset, float angleOffset, float focalZStart)
    {
        // Returns early while a talk camera is active, so a second call cannot overwrite the saved
        // culling mask.
        if (mCamScript != null)
        {
            return;
        }
        mCamScript = FindObjectOfType(typeof(AngleViewCamera)) as AngleViewCamera;
        if (mCamScript == null)
        {
            Debug.LogWarning("AngleViewCamera script is missing.");
            return;
        }
		
		if (ResolutionManager.Instance.playerNames)
		{
			EntityName.ShowAll = false;
		}
		NPCName.ShowAll = false;
		
		// Without task mount points the camera targets the selection or the last selection;
		// otherwise TaskWindow frames the NPC.
		if (TaskController.Instance.viewingTask == null || TaskController.Instance.viewingTask.TaskNPCMountPoint.Count == 0)
		{
			mCamScript.go = mSelectedObj ?? mLastSelectedObj;
			mCamScript.offset = offset;
			mCamScript.angleOffset = angleOffset;
			mCamScript.OnInit();
		}
		else
		{
			TaskWindow.Instance.LookAtNPCAndAnimate(true, null);
		}
		CameraController.Instance.Activate(mCamScript);
		
 		if (PlayerController.Instance != null)
		{
			FaceCameraOnIdle script = PlayerController.Instance.gameObject.GetComponentInChildren<FaceCameraOnIdle>();
			if (script != null)
			{
				script.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			}
			
			PlayerController.isPaused = true;
		}
		
		// Clears the NPCSyncPlayer and Avatar bits; the AND below hides only those layers, and the
		// original mask is saved first.
		int cullingMask = ~(1 << RaycastLayer.NPCSyncPlayer);
		cullingMask &= ~(1 << RaycastLayer.Avatar);
		mCullingMask = CameraController.Instance.GetComponent<Camera>().cullingMask;
		CameraController.Instance.GetComponent<Camera>().cullingMask &= cullingMask;
		
		// Clicking on the focused object is disabled until DeactivateCamera runs.
		mActiveObj = mSelectedObj ?? mLastSelectedObj;
		if (mActiveObj != null)
		{
			Properties script = mActiveObj.GetComponent<Properties>();
			if (script != null)
			{
				script.clickable = false;
			}
		}
		
		ChatManager.Instance.ShowChat(false);
    }

    public void DeactivateCamera()
    {
        DeactivateCamera(false);
    }
    
    public void DeactivateCamera(bool forceCinematic)
    {
        // Does nothing unless a talk camera is active; clearing mCamScript at the end lets
        // ActivateCamera run again.
        if (mCamScript != null)
        {
			if (ResolutionManager.Instance.playerNames)
			{
				EntityName.ShowAll = true;
			}
			NPCName.ShowAll = true;
			
			mCamScript.OnClose();
			
			// During a cinematic task, unless forced, the camera is handed to the task to
			// deactivate later instead of at once.
			if (TaskController.Instance.viewingTask != null && TaskController.Instance.viewingTask.TaskType == QuestTypes.CINEMATIC && !forceCinematic)
			{
				TaskController.Instance.viewingTask.DelayCameraDeactivate = mCamScript;
			}
			else
			{
				CameraController.Instance.Deactivate(mCamScript);
			}
			PlayerController.isPaused = false;
			
			CameraController.Instance.GetComponent<Camera>().cullingMask = mCullingMask;

            if (mActiveObj != null)
            {
				// NPCs regain clickability based on proximity; other objects are simply made
				// clickable again.
				NPCController npcScript = mActiveObj.GetComponent<NPCController>();
				if (npcScript != null)
				{
					npcScript.SetClickableByProximity();
				}
				else
				{
					Properties properties = mActiveObj.GetComponent<Properties>();
					if (properties != null)
					{
						properties.clickable = true;
					}
				}
            }
            
            UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Chat_Layout_NPC");
            if (widget != null)
            {
                widget.DestroySelf();
            }
            mCamScript = null;
			ChatManager.Instance.ShowChat(true);
        }
    }
	
	/// <summary>
	/// Stops an object from opening menus by disabling clicks and setting its radial type to None;
	/// null and objects without Properties are ignored.
	/// </summary>
	public void RemoveRadialMenu(GameObject gameObj)
	{
		if (gameObj != null)
		{
			Properties script = gameObj.GetComponent<Properties>();
			if(script == null)
				return;
			
			script.clickable = false;
			script.RadialType = RadialType.None;
		}
	}
}
