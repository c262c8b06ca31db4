/*
 * Tracks which HUD buttons and menu screens are visible, and drives the widget changes that go
 * with each screen transition. Each Toggle method pairs a push or pop on a stack of MenuState
 * values with hiding or restoring parts of the main HUD. PushMenuStack records a screen, sets its
 * bit in CurrentVisibleMenus, lets the screen beneath react and calls OnOpen on a registered
 * USMenuScreen. PopMenuStack removes a screen, calls OnClose, broadcasts "MenuUpdate", then
 * re-enters the screen beneath through ShowPreviousMenu, which calls that screen's Toggle(true)
 * again. Widgets are located by name through UIManager.Instance.root.FindWidget, and each lookup
 * that finds nothing is skipped silently.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Manages the HUD Elements
/// </summary>
public class HUDManager
{	
	/// <summary>
	/// The private constructor leaves Instance as the only HUDManager, so every caller shares one
	/// button mask, menu stack and screen registry.
	/// </summary>
	private HUDManager() {}
	/// <summary>
	/// Created during type initialization, before any scene object exists, so none of the field
	/// initializers below can touch Unity objects.
	/// </summary>
	public static readonly HUDManager Instance = new HUDManager();

    /// <summary>
    /// Tells SetPublicChatLogState what to do with the chat log: Open and Closed force that state
    /// only when it differs from the current one, and Restored hands control back to the log's own
    /// saved user choice.
    /// </summary>
    private enum ChatLogState : int
    {
        Open = 0,
        Closed = 1,
        Restored = 2,
    }

    #region buttons
    /// <summary>
    /// Each button is one bit, so one HUDButtons value can describe a whole set of visible buttons.
    /// The bits from 0x4000 through 0x20000 are not assigned to any button.
    /// </summary>
    [System.FlagsAttribute]
	public enum HUDButtons : uint
	{
		None 		= 0x0,
		Friends 	= 0x1,
		Journal 	= 0x2,
		Reputation 	= 0x4,
		Experience	= 0x8,
		DressZing 	= 0x10,
		SwitchZing	= 0x20,
		Play		= 0x40,
		Decorate	= 0x80,
		Builder		= 0x100,
		Coin		= 0x200,
		Guide		= 0x400,
		Settings	= 0x800,
		LogOut		= 0x1000,
		PortraitToggle	= 0x2000,
		MiniMapToggle	= 0x40000,
		DockToggle	= 0x80000,
        Emotes      = 0x100000,
        WorldShop	= 0x200000,
        Travel		= 0x400000,
        FilterAvatar	= 0x800000,
        FilterDecor	= 0x1000000,
        FilterBuild	= 0x2000000,
        FishingNet  = 0x4000000,
		/// <summary>
		/// Sets the low 28 bits, which covers every named button above, FishingNet at 0x4000000
		/// included.
		/// </summary>
		_All		= 0xFFFFFFF,
		/// <summary>
		/// Everything except the four edit and pet buttons; for example IsButtonVisible(Play) is
		/// false right after ShowDefaultHUD resets to this value.
		/// </summary>
		_Most		= _All ^ (SwitchZing | Play | Decorate | Builder),
		/// <summary>
		/// WheelGame shows only these three buttons while it is open.
		/// </summary>
		_SystemButtons = Guide | Settings | LogOut,
		/// <summary>
		/// Like _Most but with DressZing removed as well.
		/// </summary>
		_FriendsList	= _All ^ (DressZing | SwitchZing | Play | Decorate | Builder),
		/// <summary>
		/// ToggleEditPanel(false) clears exactly these four bits in one step.
		/// </summary>
		_EditPanel		= DressZing | SwitchZing | Decorate | Builder,
	}
	#endregion
	
    #region MenuState
    /// <summary>
    /// Each menu is one bit of a 64-bit value, so CurrentVisibleMenus can record several open
    /// screens at once; values above 0x80000000 need the ulong base type.
    /// </summary>
    [System.FlagsAttribute]
    public enum MenuState : ulong
	{		
		/// <summary>
		/// Zero means no bit at all, so it can never be tested with a bitwise AND; IsMenuVisible
		/// treats it as a special case.
		/// </summary>
		MainDefaultHUD = 0,
		
		DressZing 	= 0x1,			
		Announcements  	= 0x2,
		YardEdit = 0x4, 
		MazeEdit = 0x8, 
		HomeEdit = 0x10,        
		WorldShop	= 0x20,
		NPCShop		= 0x40,
		Task		= 0x80,
		FriendList  = 0x100,
		RPTracker   = 0x200,
		Minigame	= 0x400,
		HelpGuide	= 0x800,
		Subscribe	= 0x1000,
		ZoneMap		= 0x2000,
		Journal		= 0x4000,
		LoadingScreen = 0x8000,
		MessageCenter = 0x10000,
		TaskDescription	= 0x20000,
		RewardSequence = 0x40000,
		GameSettings = 0x80000,
		MissionDetails = 0x100000,
		Logout = 0x200000,
		TaskDeclined = 0x400000,
		Emotes = 0x800000,
		MultiPlayer = 0x1000000,
		TutorialArrow   = 0x2000000,
		ReportPlayer = 0x4000000,
        Options = 0x8000000,
        OutsideLink = 0x10000000,
        ExitMessage = 0x20000000,
        Notification = 0x40000000,
        HomeShop    = 0x80000000,
        Microgame = 0x100000000,
        Fishing   = 0x200000000,
        FishingReward = 0x400000000,
        AquariumEdit = 0x800000000,
        RewardSequenceNew = 0x1000000000,
        MultiplayerReward = 0x2000000000,
        WheelGame = 0x4000000000,
        UseConsumables = 0x8000000000,
        CancelConsumables = 0x10000000000,
        Trading = 0x20000000000,
        SteamStore = 0x40000000000,
        
    }		
	#endregion	
	
	
	
	/// <summary>
	/// Only the flag word changes here; Show, Hide and the Toggle methods edit bits and never touch
	/// a widget through this field.
	/// </summary>
	public HUDButtons CurrentVisibleButtons = HUDButtons._Most;
	
	/// <summary>
	/// Determines if the supplied button is visible.
	/// </summary>
	/// <param name="button"></param>
	/// <returns></returns>
	public bool IsButtonVisible( HUDButtons button )
	{
		// With a combined mask this is true when any one of its buttons is visible, not all of
		// them; passing None always gives false.
		return (CurrentVisibleButtons & button) != 0;
	}
	
	/// <summary>
	/// Hides the supplied button.
	/// </summary>
	/// <param name="button"></param>
	public void HideButton( HUDButtons button )
	{
		// Clears only the given bits; bits already clear stay clear, so hiding twice is harmless.
		CurrentVisibleButtons &= ~button;
	}
	
	/// <summary>
	/// Shows the supplied button.
	/// </summary>
	/// <param name="button"></param>
	public void ShowButton( HUDButtons button ) 
	{
		// Setting a bit that is already set leaves the mask unchanged.
		CurrentVisibleButtons |= button;
	}
	

	
	/// <summary>
	/// Normally the union of every state on mMenuStack; PopMenuStack clears a state's bit before
	/// ShowPreviousMenu pushes it again and sets it back.
	/// </summary>
	private MenuState CurrentVisibleMenus;
	/// <summary>
	/// Read-only view; the bits change only through PushMenuStack, PopMenuStack and CleanUp.
	/// </summary>
	public MenuState currentVisibleMenus
	{
		get
		{
			return CurrentVisibleMenus;
		}
	}

    /// <summary>
    /// True while ShowTopRightHUDOnly has hidden the HUD children; a second hide call while this is
    /// set does not rebuild mHiddenWidgets.
    /// </summary>
    private bool mWidgetsHidden = false;
    /// <summary>
    /// HUD_Layout children that were already hidden when ShowTopRightHUDOnly began hiding, so the
    /// restore pass leaves them hidden instead of showing them.
    /// </summary>
    private List<UIWidget> mHiddenWidgets = new List<UIWidget>();

    /// <summary>
    /// Handler for the "PortraitTweenEnd" event registered by HidePortraitAndMiniMap;
    /// HideMiniMapComplete and RestoreMiniMapComplete unregister it and set it back to null.
    /// </summary>
    private EventDelegate mTweenEndEvent = null;

    //The blur background object
    GameObject _blurObject = null;

    /// <summary>
    /// internal cache of scripts on _BackgroundBlurObject - must be tied to method 
    /// that uses it since object can be destroyed 
    /// </summary>
    AddBlurredBackground _blurredBackgroundScript = null; 		
	
	/// <summary>
	/// The top entry is the current screen; GetCurrentMenu reports MainDefaultHUD when it is empty.
	/// </summary>
	Stack<MenuState> mMenuStack = new Stack<MenuState>();

    /// <summary>
    /// Set by ToggleNotifications when the player was already UI-paused before it opened, so
    /// closing does not resume a pause that belongs to another screen.
    /// </summary>
    private bool mPlayerPaused = false;
    /// <summary>
    /// Set by ToggleNotifications when a blur component was already present, so closing leaves that
    /// blur in place.
    /// </summary>
    private bool mBlurred = false;

    /// <summary>
    /// Found by name on the first ShowTopRightHUDOnly call and dropped when the HUD is restored, so
    /// the next hide searches the scene again.
    /// </summary>
    private GameObject mPortraitCam = null;

    /// <summary>
    /// Screen scripts registered by PushMenuStack under their menuId and removed by PopMenuStack
    /// after OnClose runs.
    /// </summary>
    private Dictionary<MenuState, USMenuScreen> mMenuScreens = new Dictionary<MenuState, USMenuScreen>();

	
    // toggle this to display or hide the editor buttons on hud
    private bool mShowEditor = true;
	#region methods
	
	/// <summary>
	/// Hands out the live stack, so a caller that pushes or pops through it bypasses the bit
	/// bookkeeping and OnOpen/OnClose calls done here.
	/// </summary>
	public Stack<MenuState> menuStack
	{
		get
		{
			return mMenuStack;
		}
	}
	
	/// <summary>
	/// Test if this menu is visible.
	/// </summary>
	/// <param name="menu"></param>
	/// <returns></returns>
	public bool IsMenuVisible( MenuState menu )
	{
		// A bitwise test against zero would always be false, so the main HUD counts as visible
		// only when no menu bit is set at all.
		if( menu == MenuState.MainDefaultHUD )
			return CurrentVisibleMenus == MenuState.MainDefaultHUD;
		
		// A combined mask answers whether any one of those menus is open; ToggleMainHUD and
		// PopIfNotTopMostMenu rely on this.
		return (CurrentVisibleMenus & menu) != 0;
	}
	
	/// <summary>
	/// Resets the HUD bookkeeping without calling OnClose on registered screens or touching any
	/// widget. The blur object, mPlayerPaused, mBlurred, mPortraitCam and mShowEditor keep their
	/// values.
	/// </summary>
	public void CleanUp()
	{
		CurrentVisibleMenus 	= MenuState.MainDefaultHUD;
		CurrentVisibleButtons 	= HUDButtons._Most;
		mMenuStack.Clear();
        mMenuScreens.Clear();

        mWidgetsHidden = false;
        mHiddenWidgets.Clear();

        mTweenEndEvent = null;
        	
	}

    /// <summary>
    /// An empty stack reads as the main HUD, which also makes CloseWindowsIteration fall through to
    /// its default case and stop.
    /// </summary>
    public MenuState GetCurrentMenu()
    {
        if (mMenuStack.Count == 0)
        {
            return MenuState.MainDefaultHUD;
        }

        return mMenuStack.Peek();
    }

    /// <summary>
    /// Displays a blurred background.
    /// </summary>
    /// <param name="visible"></param>
    /// <param name="distance"></param>
    public void BackgroundBlur(bool visible, float distance, AddBlurredBackground.BlurCallback callback)
    {
        // if our blur object doesn't exist and we're turning it on
        // look for it in scene and then search for the script
        if (_blurObject == null && visible)
        {
            // Reuses a blur object left in the scene by other code before falling back to creating
            // one.
            _blurObject = GameObject.Find("_BackgroundBlurObject");
            if (_blurObject == null)
            {
                _blurObject = new GameObject("_BackgroundBlurObject");
            }

            // This branch adds a component even when the object found already has one, and the new
            // one becomes the cached script.
            _blurredBackgroundScript = _blurObject.AddComponent<AddBlurredBackground>();
            _blurredBackgroundScript.mDistance = distance;
        }
        else if(_blurObject == null && !visible)
        {
            // Turning off something never turned on: nothing is created here, so if the object is
            // not in the scene the Show call below is skipped.
            _blurObject = GameObject.Find("_BackgroundBlurObject");

            // if it wasn't on and we're toggling it off we may not find it
            if (_blurObject != null)
            {
                _blurredBackgroundScript = _blurObject.GetComponent<AddBlurredBackground>();
                if (_blurredBackgroundScript == null)
                {
                    _blurredBackgroundScript = _blurObject.AddComponent<AddBlurredBackground>();
                }

                _blurredBackgroundScript.mDistance = distance;
            }
        }

        // Both references must be set; on the hide path with no scene object nothing is shown or
        // hidden.
        if (_blurObject != null && _blurredBackgroundScript != null)
        {
            _blurredBackgroundScript.Show(visible, callback, null);
        }
    }

    /// <summary>
    /// Simpler overload used by the Toggle methods: creates the blur object outright rather than
    /// searching the scene, then also hides the cosmic BackFrame while blur is on.
    /// </summary>
    public void BackgroundBlur(bool visible)
    {
        if (_blurObject == null)
        {
            _blurObject = new GameObject("_BackgroundBlurObject");
            _blurredBackgroundScript = _blurObject.AddComponent<AddBlurredBackground>();
        }

        if (_blurObject != null)
        {
            // Forwards only the visible flag, with no distance or callback.
            _blurredBackgroundScript.Show(visible);
        }

        //completley hide the backframe as well
        UIWidget backFrame = (UIManager.Instance.root.FindWidget("BackFrame"));
        if (backFrame != null)
        {
            // The frame is the inverse of the blur: blur on hides it, blur off shows it again.
            backFrame.visible = !visible; //cosmic frame is shown by default
        }
    }
	
	/// <summary>
	/// Show or hide the Mission HUDs 
	/// </summary>
	/// <param name="visible"></param>
	public void MissionHUDVisibility( bool visible )
	{
		// While a multiplayer quest runs, only hiding passes this guard, so a call with true
		// leaves the mission icons and completion unchanged until multiplayer ends.
		if( IsMultiplayerClosed(visible) && MissionController.Instance != null )
		{
			MissionController.Instance.ShowIcons( visible );
			// Mission completion is switched together with the icon visibility, so hidden missions
			// also cannot complete.
			MissionController.Instance.CanCompleteMissions = visible;
		}
	}
	
	/// <summary>
	/// False only when multiplayer is running and the caller wants to show something. For example
	/// running with visible true gives false, running with visible false gives true, and not
	/// running gives true for either value.
	/// </summary>
	bool IsMultiplayerClosed(bool visible)
	{
		return  (QuestManager.Instance.isMultiplayerRunning == true && visible == false) || 
				(QuestManager.Instance.isMultiplayerRunning == false);
	}
	
	/// <summary>
	/// Show the Switch Zing button.
	/// Called from other UI methods.
	/// </summary>
	private void ShowSwitchZingButton()
	{
		// Updates both the flag bit and the SwitchPetBtn widget, unlike ShowButton which only
		// edits the flag.
		CurrentVisibleButtons |= HUDButtons.SwitchZing;
		SetSwitchZingBtnVisibility(true );
	}

    /// <summary>
    /// Adds only the Decorate bit, never Builder, and only when the local player owns the current
    /// yard and the home scene is in Yard or Maze mode.
    /// </summary>
    public void ShowEditorButtons()
    {
        if (PlayerController.Instance != null)
        {
            Transform parent = PlayerController.Instance.gameObject.transform.parent;
            if (parent != null)
            {
                LDAnimation anim = parent.gameObject.GetComponent<LDAnimation>();
                // Same check as HandleInteraction: while the player's parent animation has the UI
                // disabled, no editor button is offered.
                if (anim != null && anim.isDisabledUI)
                {
                    return;
                }
            }
        }

        if (BuilderOptions.Instance != null)
        {
            // Compares the yard owner id with the local player's oid; a visitor in someone else's
            // yard gets no Decorate button.
            if (ClientManager.Instance.player != null && ZoneManager.Instance.yardPlayerId == ClientManager.Instance.player.oid)
            {
                if (BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Yard
                 || BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Maze)
                {
                    CurrentVisibleButtons |= HUDButtons.Decorate;
                }
            }
        }
    }

    /// <summary>
    /// Yard mode clears Decorate, Maze mode clears Decorate and Builder, and any other mode leaves
    /// the mask unchanged.
    /// </summary>
    public void HideEditorButtons()
    {
        if (BuilderOptions.Instance != null)
        {
            if (BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Yard)
                CurrentVisibleButtons &= ~HUDManager.HUDButtons.Decorate;
            else if (BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Maze)
                CurrentVisibleButtons &= ~(HUDManager.HUDButtons.Decorate | HUDManager.HUDButtons.Builder);
        }
    }

    /// <summary>
    /// Only stores the flag; it takes effect at the next ShowDefaultHUD.
    /// </summary>
    public void SetEditorButtons(bool editorButtonVisible)
    {
        mShowEditor = editorButtonVisible;
    }
	
	/// <summary>
	/// Show the default HUD
	/// </summary>
	public void ShowDefaultHUD()
	{
		// Resets the mask to _Most, which drops any button added by an earlier screen.
		CurrentVisibleButtons = HUDManager.HUDButtons._Most;
		// Adds SwitchZing back, since _Most excludes it.
		ShowSwitchZingButton();

        // The editor buttons require both the stored flag and an unmounted player; otherwise the
        // mode-specific bits are cleared.
        if (mShowEditor && !LDScriptManager.Instance.playerMounted)
            ShowEditorButtons();
        else
            HideEditorButtons();
	}
	
	/// <summary>
	/// Show Reward Sequence UI.
	/// </summary>
	public void ShowRewardSequenceNew()
	{
		// Paired with HideRewardSequenceNew; this pushes the state with no HUD changes of its own.
		PushMenuStack( MenuState.RewardSequenceNew );		
	}
	
	/// <summary>
	/// Hide Reward Sequence UI.
	/// </summary>
	public void HideRewardSequenceNew()
	{
		// Popping re-enters whatever screen sits beneath the reward sequence.
		PopMenuStack( MenuState.RewardSequenceNew );
	}

	/// <summary>
	/// Clears menus first so the loading screen sits directly above Task, or alone on the stack,
	/// then hides every HUD layer and empties the button mask.
	/// </summary>
	public void ShowLoadingScreenHUD()
	{
		// Must run before the push: PushMenuStack would otherwise bury the open screens instead of
		// closing them.
		MenuStackPopAll();
		// Pushing LoadingScreen also stops any running async reward sequence.
		PushMenuStack( MenuState.LoadingScreen );
        USHUDInterface.IsVisible = false;
        USHomeEditInterface.IsVisible = false;
        ConsumableItemsManager.Instance.ShowUI(false);
		MissionHUDVisibility( false );
        TaskGUI.Instance.ToggleNewTaskAlertVisibility(false);
		// No button is visible during loading; HideLoadingScreenHUD gets them back through
		// ShowDefaultHUD.
		CurrentVisibleButtons = HUDButtons.None;

        UIWidget backFrame = (UIManager.Instance.root.FindWidget("BackFrame"));
        if (backFrame != null)
        {
            backFrame.visible = false;
        }
		
		// Hides the multiplayer quest layout named by MultiplayerQuestController.layoutName.
		SetMultiPlayerQuestVisibility(false);
	}

	/// <summary>
	/// Restores the layers hidden by ShowLoadingScreenHUD and resets the buttons before popping, so
	/// the screen under the loading screen is re-entered on top of a rebuilt default HUD.
	/// </summary>
	public void HideLoadingScreenHUD()
	{
		USHUDInterface.IsVisible = true;
        ConsumableItemsManager.Instance.ShowUI(true);
        USHomeEditInterface.IsVisible = true;
        ChatManager.Instance.ShowChat(true);

        UIWidget backFrame = (UIManager.Instance.root.FindWidget("BackFrame"));
        if (backFrame != null)
        {
            backFrame.visible = true;
        }

		SetMultiPlayerQuestVisibility(true);
        ShowDefaultHUD();

		// The pop runs last: it re-enters the screen beneath, or calls ToggleMainHUD(true) when
		// the stack is empty.
		PopMenuStack( MenuState.LoadingScreen );
        
	}

    /// <summary>
    /// Show Reward Sequence UI.
    /// </summary>
    public void ShowRewardSequenceHUD()
    {
        // The message center is closed before the reward sequence is pushed, so it is not left
        // underneath it.
        MessageCenterGUI.Instance.Close();          //close message center
        PushMenuStack(MenuState.RewardSequence);
        USHUDInterface.IsVisible = false;
        USHomeEditInterface.IsVisible = false;
        TaskGUI.Instance.HideUI();
        ChatManager.Instance.ShowChat(false);
        // Broadcast to listeners of "ToggleMobQuestHUD"; every hide path in this class sends false
        // and every matching restore sends true.
        NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
        MissionHUDVisibility(false);
        ConsumableItemsManager.Instance.ShowUI(false);
    }

    /// <summary>
    /// Hide Reward Sequence UI.
    /// </summary>
    public void HideRewardSequenceHUD()
    {
        // Undoes ShowRewardSequenceHUD layer by layer, with the pop last so the screen beneath is
        // re-entered on a restored HUD.
        MissionHUDVisibility(true);
        ConsumableItemsManager.Instance.ShowUI(true);
        NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
        USHUDInterface.IsVisible = true;
        USHomeEditInterface.IsVisible = true;
        ChatManager.Instance.ShowChat(true);
        PopMenuStack(MenuState.RewardSequence);
    }


    /// <summary>
    /// Hides the HUD layers for the world map without touching the menu stack; HideWorldMapHUD is
    /// its exact inverse.
    /// </summary>
    public void ShowWorldMapHUD()
    {
        USHUDInterface.IsVisible = false;
        USHomeEditInterface.IsVisible = false;
        MissionHUDVisibility(false);
        ConsumableItemsManager.Instance.ShowUI(false);
        TaskGUI.Instance.ToggleNewTaskAlertVisibility(false);
        ChatManager.Instance.ShowChat(false);
    }

    /// <summary>
    /// Mirror of ShowWorldMapHUD with every flag set back to true.
    /// </summary>
    public void HideWorldMapHUD()
    {
        USHUDInterface.IsVisible = true;
        USHomeEditInterface.IsVisible = true;
        MissionHUDVisibility(true);
        ConsumableItemsManager.Instance.ShowUI(true);
        TaskGUI.Instance.ToggleNewTaskAlertVisibility(true);
        ChatManager.Instance.ShowChat(true);
    }


    /// <summary>
    /// Moves the mission description window offscreen in case we
    /// cannot identify or do not know the current mission before transitioning to Microgame
    /// </summary>
    private void SlideTaskDescriptionOffscreen()
    {
        if (!IsMenuVisible(MenuState.TaskDescription))
        {
            return;
        }

        // find the script for the mission description
        // this will ensure we fire our Close action and move
        // it offscreen
        UIWidget taskHUD = UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout");
        if (taskHUD != null)
        {
            // The child is looked up under this exact name; if any step of the chain is not found
            // the dialog is left as it is.
            UIWidget backButton = taskHUD.FindWidget("Accgept");
            if (backButton != null)
            {
                USCloseTaskDescriptionDialog script = backButton.GetScript<USCloseTaskDescriptionDialog>();
                if (script != null)
                {
                    // A synthetic click with no key and a zero position.
                    script.OnMouseClick(KeyCode.None, Vector2.zero);
                }
            }
        }
    }
    
    /// <summary>
    /// Apply value to Home and Zone button
    /// </summary>
    public void DisableTravelButton(bool disable)
    {
        // The flag is inverted for SetState: disable true turns the Enabled state off on both the
        // zone and the home button.
        UIButton zoneBtn = (UIManager.Instance.root.FindWidget("ZoneBtn") as UIButton);
        if (zoneBtn != null)
        {
            zoneBtn.SetState(UIButton.State.Enabled, !disable);
        }

        UIButton homeBtn = (UIManager.Instance.root.FindWidget("HomeBtn") as UIButton);
        if (homeBtn != null)
        {
            homeBtn.SetState(UIButton.State.Enabled, !disable);
        }
    }


    /// <summary>
    /// Disable/Enable store button
    /// </summary>
    public void DisableStoreButton(bool disable)
    {
        // Same inversion as DisableTravelButton, applied to the shop button only.
        UIButton shopBtn = (UIManager.Instance.root.FindWidget("ShopBtn") as UIButton);
        if (shopBtn != null)
        {
            shopBtn.SetState(UIButton.State.Enabled, !disable);
        }
    }
    /// <summary>
    /// Show or hide Chat related Icons
    /// </summary>
    /// <param name="visible"></param>
    public void ShowAllChatHUD(bool show)
    {
        // Four independent setters; each returns silently when its widget is not found, so a
        // partly built HUD toggles whatever parts exist.
        SetMessageCenterBtnVisibility(show);
        SetQuickChatButton(show);
        SetChatSystemUI(show);
        SetMinimazedDocUI(show);
    }

    /// <summary>
    /// Hides the HUD layers and adds blur while the suggest-friend center is open, without any menu
    /// stack entry.
    /// </summary>
    public void ToggleSuggestFriendCenterHUD(bool visible)
    {
        USHUDInterface.IsVisible = !visible;
        USHomeEditInterface.IsVisible = !visible;
        MissionHUDVisibility(!visible);
        ConsumableItemsManager.Instance.ShowUI(!visible);
        TaskGUI.Instance.ToggleNewTaskAlertVisibility(!visible);
        BackgroundBlur(visible);
    }

    /// <summary>
    /// Showing closes every closable window except the shops, then pushes the reward; hiding pops
    /// it after the HUD layers are switched back.
    /// </summary>
    public void ToggleMultiplayerReward(bool visible)
    {
        if (visible)
        {
            // Passing false keeps world, NPC and home shops open underneath.
            CloseWindows(false);
            PushMenuStack(MenuState.MultiplayerReward);
        }

        DisplayMultiplayerHUD(!visible);
        USHUDInterface.IsVisible = false;
        USHomeEditInterface.IsVisible = false;
        MissionHUDVisibility(!visible);
        ConsumableItemsManager.Instance.ShowUI(!visible);
        BackgroundBlur(visible);

        if (!visible)
        {
            PopMenuStack(MenuState.MultiplayerReward);
        }
    }

    /// <summary>
    /// Registers the minigame task script found on JobFrame, so the push calls its OnOpen and a
    /// later pop calls its OnClose. The missions come back on hide only when missionsVisible is
    /// true.
    /// </summary>
    public void ToggleMiniGameHUD(bool visible, bool missionsVisible)
    {
        if (visible)
        {
            USMinigameTaskUI taskUI = null;
            UIWidget jobFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
            if (jobFrame != null)
            {
                taskUI = jobFrame.GetScript<USMinigameTaskUI>();
            }
            PushMenuStack(MenuState.Minigame, taskUI);
        }

        // The caption frame is hidden for the whole minigame.
        ZoneAreasColorConvertor.Instance.captionFrame.visible = !visible;
        // Mission icons show only when the minigame is closing and the caller allows it;
        // ShowPreviousMenu passes false here.
        MissionHUDVisibility(!visible && missionsVisible);

        if (!visible)
        {
            // The task description is moved away before the pop, while its bit is still set for
            // SlideTaskDescriptionOffscreen to see.
            SlideTaskDescriptionOffscreen();
            PopMenuStack(MenuState.Minigame);
        }
    }

    /// <summary>
    /// Opening pushes MessageCenter, which also moves its layout to the front frame list, then
    /// hides the HUD layers and blurs; closing restores them and pops last.
    /// </summary>
    public void ToggleMessageCenterHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.MessageCenter);
            USHUDInterface.IsVisible = false;
            USHomeEditInterface.IsVisible = false;
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            TaskGUI.Instance.ToggleNewTaskAlertVisibility(false);
            BackgroundBlur(true);
        }
        else
        {
            USHUDInterface.IsVisible = true;
            USHomeEditInterface.IsVisible = true;
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            TaskGUI.Instance.ToggleNewTaskAlertVisibility(true);
            BackgroundBlur(false);
            PopMenuStack(MenuState.MessageCenter);
        }
    }

    /// <summary>
    /// On close, HandleInteraction runs after the pop so a player parent animation with the UI
    /// disabled can take the UI away again after the journal restores it.
    /// </summary>
    public void ToggleJournalHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.Journal);
            // Hides the main HUD; ToggleMainHUD only acts while multiplayer is not blocking it.
            ToggleMainHUD(false);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            SetTaskDialoguesVisibility(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            BackgroundBlur(true);
        }
        else
        {
            BackgroundBlur(false);
            ToggleMainHUD(true);
            ShowDefaultHUD();
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            SetTaskDialoguesVisibility(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            PopMenuStack(MenuState.Journal);
            HandleInteraction();
        }
    }

    /// <summary>
    /// Only the main HUD and the mob quest HUD are switched; buttons and mission icons are left to
    /// ToggleMainHUD.
    /// </summary>
    public void ToggleFishing(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.Fishing);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            ToggleMainHUD(false);
        }
        else
        {
            ToggleMainHUD(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            PopMenuStack(MenuState.Fishing);
        }
    }

    /// <summary>
    /// Hides every HUD_Layout child, the top-right group included, since topRightVisible is false.
    /// </summary>
    public void ToggleFishingReward(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.FishingReward);
            ShowTopRightHUDOnly(true, false);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
        }
        else
        {
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            // Restores the HUD children hidden on open, except those that were already hidden
            // before.
            ShowTopRightHUDOnly(false, false);
            PopMenuStack(MenuState.FishingReward);
        }
    }

    /// <summary>
    /// Ignored entirely while the emotes menu is open, both for opening and for closing the map.
    /// </summary>
    public void ToggleZoneMapHUD(bool visible)
    {
        if (IsMenuVisible(MenuState.Emotes))
        {
            return;
        }

        if (visible)
        {
            PushMenuStack(MenuState.ZoneMap);
        }

        USHUDInterface.IsVisible = !visible;
        USHomeEditInterface.IsVisible = !visible;
        // Mission icons return on close only when the player has no current task.
        MissionHUDVisibility(TaskController.Instance.currentPlayerTask == null && !visible);
        ConsumableItemsManager.Instance.ShowUI(!visible);
        TaskGUI.Instance.ToggleNewTaskAlertVisibility(!visible);
        // The team play layout is shown on both open and close.
        SetTeamPlayVisibility(true);

        if (!visible)
        {
            PopMenuStack(MenuState.ZoneMap);
        }
    }

    /// <summary>
    /// The menu script is registered under its menuId on open so PopMenuStack can call OnClose on
    /// it; ShowPreviousMenu passes null, which reuses the script already registered for DressZing.
    /// </summary>
    public void ToggleDressingRoomHUD(bool visible, USMenuScreen menuScript)
    {
        if (visible)
        {
            PushMenuStack(MenuState.DressZing, menuScript);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            SetEmotesBtnVisibility(false);
            USHUDInterface.IsVisible = false;
        }
        else
        {
            USHUDInterface.IsVisible = true;
            // Buttons are reset before the pop so the screen beneath is re-entered with the
            // default button set.
            ShowDefaultHUD();
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            SetEmotesBtnVisibility(true);
            PopMenuStack(MenuState.DressZing);
        }
    }

    /// <summary>
    /// Hides the portrait on open, and on close leaves the portrait to other callers such as
    /// ToggleMainHUD.
    /// </summary>
    public void ToggleWorldShopHUD(bool visible, USMenuScreen menuScript)
    {
        if (visible)
        {
            USUserTogglePortrait.HidePortrait();
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            ConsumableItemsManager.Instance.ShowUI(false);
            PushMenuStack(MenuState.WorldShop, menuScript);
            SetEmotesBtnVisibility(false);
        }
        else
        {
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            ConsumableItemsManager.Instance.ShowUI(true);
            SetEmotesBtnVisibility(true);
            PopMenuStack(MenuState.WorldShop);
        }
    }

    /// <summary>
    /// Opening leaves only the coin and system buttons, disables shop and travel, puts the main HUD
    /// frame at front index 0 and minimizes the dock. Closing brings these back, except that
    /// emotes, inventory and the dock are restored only when HandleInteraction reports no
    /// disabled-UI animation.
    /// </summary>
    public void ToggleHomeShop(bool visible)
    {
        USHomeEditInterface.IsVisible = !visible;
        if (visible)
        {
            PushMenuStack(MenuState.HomeShop);
            CurrentVisibleButtons = HUDButtons.Coin | HUDButtons.Guide | HUDButtons.Settings | HUDButtons.LogOut;
            SetEmotesBtnVisibility(false);
            SetPortraitBtnVisibility(false);
            SetMiniMapBtnVisibility(false);
            SetMessageCenterBtnVisibility(false);
            SetSubscribeBtnVisibility(false);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            DisableStoreButton(true);
            DisableTravelButton(true);
            // Index 0 of the front frame list; the cast yields null if the owner is not a UIFrame.
            UIManager.Instance.InsertFrontFrameAt(USHUDInterface.Instance.owner as UIFrame, 0);
            USUserToggleDock.MinimizeDock();
        }
        else
        {
            SetPortraitBtnVisibility(true);
            SetMiniMapBtnVisibility(true);
            SetMessageCenterBtnVisibility(true);
            SetSubscribeBtnVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            DisableStoreButton(false);
            DisableTravelButton(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            ShowDefaultHUD();
            // HandleInteraction returns true after it disabled the UI again, in which case these
            // buttons and the dock stay hidden.
            if (!HandleInteraction())
            {
                SetEmotesBtnVisibility(true);
                SetInventoryBtnVisibility(true);
                USUserToggleDock.RestoreDock();
            }
            PopMenuStack(MenuState.HomeShop);
        }
    }

    /// <summary>
    /// Closing does not re-show the emotes button that opening hid; the screen re-entered after the
    /// pop sets its own buttons.
    /// </summary>
    public void ToggleNPCShopHUD(bool visible, USMenuScreen menuScript)
    {
        if (visible)
        {
            PushMenuStack(MenuState.NPCShop, menuScript);
            SetEmotesBtnVisibility(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            ConsumableItemsManager.Instance.ShowUI(false);
        }
        else
        {
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            ConsumableItemsManager.Instance.ShowUI(true);
            PopMenuStack(MenuState.NPCShop);
        }
    }

    /// <summary>
    /// Pure stack bookkeeping with no HUD changes; PopIfNotTopMostMenu calls this with false when
    /// another screen opens over the tracker panel.
    /// </summary>
    public void ToggleRPTrackerHUD(bool visible)
    {
        if (visible)
            PushMenuStack(MenuState.RPTracker);
        else
            PopMenuStack(MenuState.RPTracker);
    }

    /// <summary>
    /// Closing restores the portrait before the pop.
    /// </summary>
    public void ToggleFriendsListHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.FriendList);
        }
        else
        {
            USUserTogglePortrait.RestorePortrait();
            PopMenuStack(MenuState.FriendList);
        }
    }

    /// <summary>
    /// Pure stack bookkeeping; PopIfNotTopMostMenu closes the report layout itself.
    /// </summary>
    public void ToggleReportPlayerHUD(bool visible)
    {
        if (visible)
            PushMenuStack(MenuState.ReportPlayer);
        else
            PopMenuStack(MenuState.ReportPlayer);
    }

    /// <summary>
    /// Pure stack bookkeeping; the emote layout is destroyed by PopUntil or PopIfNotTopMostMenu.
    /// </summary>
    public void ToggleEmotesHUD(bool visible)
    {
        if (visible)
            PushMenuStack(MenuState.Emotes);
        else
            PopMenuStack(MenuState.Emotes);
    }

    /// <summary>
    /// Leaves only the FishingNet button and strips chat, filters, portrait, minimap, missions and
    /// consumables for the aquarium editor; the close path restores each of these and pops last.
    /// </summary>
    public void ToggleAquariumEditHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.AquariumEdit);
            USUserToggleDock.MaximizeDock();
            SetEmotesBtnVisibility(false);
            CurrentVisibleButtons = HUDButtons.FishingNet;
            DisableTravelButton(true);
            DisableStoreButton(true);
            SetClothingFilterBtn(false);
            SetConsumablesFilterBtn(false);
            SetBuildingFilterButton(false);
            SetPublicChatLogState(ChatLogState.Closed);
            SetYardFilterButton(false);
            SetPortraitBtnVisibility(false);
            SetMiniMapBtnVisibility(false);
            SetQuickChatButton(false);
            SetMessageCenterBtnVisibility(false);
            ChatManager.Instance.ShowChat(false);
            USUserTogglePortrait.HidePortrait();
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            SetChatSystemUI(false);
            // Hide false with hideMinButton false: the round dock cap shows, the left and top-left
            // caps hide, the min tab keeps its current state, and chat, the message center button
            // and the subscribe button are hidden.
            ChangeDock(false, false);
        }
        else
        {
            // ShowDefaultHUD runs first so the button mask is rebuilt before the individual
            // widgets come back.
            ShowDefaultHUD();
            ChangeDock(true, false);
            SetChatSystemUI(true);
            DisableTravelButton(false);
            DisableStoreButton(false);
            SetClothingFilterBtn(true);
            SetConsumablesFilterBtn(true);
            SetBuildingFilterButton(true);
            SetPublicChatLogState(ChatLogState.Restored);
            SetYardFilterButton(true);
            SetPortraitBtnVisibility(true);
            SetMiniMapBtnVisibility(true);
            SetEmotesBtnVisibility(true);
            SetQuickChatButton(true);
            SetMessageCenterBtnVisibility(true);
            USUserToggleDock.RestoreDock();
            ChatManager.Instance.ShowChat(true);
            USUserTogglePortrait.RestorePortrait();
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            PopMenuStack(MenuState.AquariumEdit);
        }
    }

    /// <summary>
    /// Leaves Play and the system buttons for yard editing; the yard and building filters are
    /// hidden only when the builder is inside a maze.
    /// </summary>
    public void ToggleYardEditHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.YardEdit);
            SetEmotesBtnVisibility(false);
            SetInventoryBtnVisibility(false);
            CurrentVisibleButtons = HUDButtons.Play | HUDButtons.Guide | HUDButtons.Settings | HUDButtons.LogOut;
            DisableTravelButton(true);
            DisableStoreButton(true);
            SetClothingFilterBtn(false);
            SetConsumablesFilterBtn(false);
            if (BuilderOptions.Instance.isInMaze)
            {
                SetYardFilterButton(false);
                SetBuildingFilterButton(false);
            }
            SetPublicChatLogState(ChatLogState.Closed);
            SetPortraitBtnVisibility(false);
            SetMiniMapBtnVisibility(false);
            SetQuickChatButton(false);
            SetMessageCenterBtnVisibility(false);
            USUserTogglePortrait.HidePortrait();
            MissionHUDVisibility(false);
            ChangeDock(false);
            SetChatSystemUI(false);
        }
        else
        {
            // Closing restores every widget the open path hid, the yard and building filters
            // included, whatever the maze state was.
            ShowDefaultHUD();
            ChangeDock(true);
            SetChatSystemUI(true);
            MissionHUDVisibility(true);
            DisableTravelButton(false);
            DisableStoreButton(false);
            SetClothingFilterBtn(true);
            SetConsumablesFilterBtn(true);
            SetYardFilterButton(true);
            SetBuildingFilterButton(true);
            SetPublicChatLogState(ChatLogState.Restored);
            SetPortraitBtnVisibility(true);
            SetMiniMapBtnVisibility(true);
            SetEmotesBtnVisibility(true);
            SetInventoryBtnVisibility(true);
            SetQuickChatButton(true);
            SetMessageCenterBtnVisibility(true);
            USUserToggleDock.RestoreDock();
            USUserTogglePortrait.ShowPortrait();
            PopMenuStack(MenuState.YardEdit);
        }
    }

    /// <summary>
    /// Same layout as yard editing, but the building and yard filters are hidden unconditionally.
    /// </summary>
    public void ToggleHomeEditHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.HomeEdit);
            SetEmotesBtnVisibility(false);
            SetInventoryBtnVisibility(false);
            CurrentVisibleButtons = HUDButtons.Play | HUDButtons.Guide | HUDButtons.Settings | HUDButtons.LogOut;
            DisableTravelButton(true);
            DisableStoreButton(true);
            SetClothingFilterBtn(false);
            SetConsumablesFilterBtn(false);
            SetBuildingFilterButton(false);
            SetPublicChatLogState(ChatLogState.Closed);
            SetYardFilterButton(false);
            SetPortraitBtnVisibility(false);
            SetMiniMapBtnVisibility(false);
            SetQuickChatButton(false);
            SetMessageCenterBtnVisibility(false);
            USUserTogglePortrait.HidePortrait();
            MissionHUDVisibility(false);
            SetChatSystemUI(false);
            ChangeDock(false);
        }
        else
        {
            ShowDefaultHUD();
            ChangeDock(true);
            SetChatSystemUI(true);
            DisableTravelButton(false);
            DisableStoreButton(false);
            SetClothingFilterBtn(true);
            SetConsumablesFilterBtn(true);
            SetBuildingFilterButton(true);
            SetPublicChatLogState(ChatLogState.Restored);
            SetYardFilterButton(true);
            SetPortraitBtnVisibility(true);
            SetMiniMapBtnVisibility(true);
            SetEmotesBtnVisibility(true);
            SetInventoryBtnVisibility(true);
            SetQuickChatButton(true);
            SetMessageCenterBtnVisibility(true);
            USUserToggleDock.RestoreDock();
            USUserTogglePortrait.RestorePortrait();
            MissionHUDVisibility(true);
            PopMenuStack(MenuState.HomeEdit);
        }
    }

    /// <summary>
    /// Maze editing hides the house and yard filters but keeps the building filter, and calls
    /// ChangeDock with true on both open and close.
    /// </summary>
    public void ToggleMazeEditHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.MazeEdit);
            SetChatSystemUI(false);
            SetEmotesBtnVisibility(false);
            SetInventoryBtnVisibility(false);
            CurrentVisibleButtons = HUDButtons.Play | HUDButtons.Guide | HUDButtons.Settings | HUDButtons.LogOut;
            DisableTravelButton(true);
            DisableStoreButton(true);
            SetClothingFilterBtn(false);
            SetConsumablesFilterBtn(false);
            SetPublicChatLogState(ChatLogState.Closed);
            SetHouseFilterButton(false);
            SetYardFilterButton(false);
            SetPortraitBtnVisibility(false);
            SetMiniMapBtnVisibility(false);
            SetQuickChatButton(false);
            SetMessageCenterBtnVisibility(false);
            USUserTogglePortrait.HidePortrait();
            MissionHUDVisibility(false);
            ChangeDock(true);
        }
        else
        {
            ShowDefaultHUD();
            ChangeDock(true);
            DisableTravelButton(false);
            DisableStoreButton(false);
            SetClothingFilterBtn(true);
            SetConsumablesFilterBtn(true);
            SetHouseFilterButton(true);
            SetYardFilterButton(true);
            SetPublicChatLogState(ChatLogState.Restored);
            SetPortraitBtnVisibility(true);
            SetMiniMapBtnVisibility(true);
            SetEmotesBtnVisibility(true);
            SetInventoryBtnVisibility(true);
            SetQuickChatButton(true);
            SetMessageCenterBtnVisibility(true);
            USUserTogglePortrait.RestorePortrait();
            USUserToggleDock.RestoreDock();
            MissionHUDVisibility(true);
            SetChatSystemUI(true);
            PopMenuStack(MenuState.MazeEdit);
        }
    }

    /// <summary>
    /// Hides the multiplayer crystal counter, missions, consumables and the main HUD interface for
    /// an announcement; closing restores them and pops last.
    /// </summary>
    public void ToggleAnnouncementHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.Announcements);
            DisplayMultiplayerHUD(false);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            USHUDInterface.IsVisible = false;
        }
        else
        {
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            USHUDInterface.IsVisible = true;
            DisplayMultiplayerHUD(true);
            PopMenuStack(MenuState.Announcements);
        }
    }

    /// <summary>
    /// True disables camera-related buttons and hides missions; on false the subscribe button comes
    /// back only in free play mode.
    /// </summary>
    public void ToggleCameraMovementHUD(bool disable)
    {
        SetMiniMapBtnVisibility(!disable);
        DisableStoreButton(disable);
        DisableTravelButton(disable);
        MissionHUDVisibility(!disable);
        ConsumableItemsManager.Instance.ShowUI(!disable);
        NotificationService<bool>.Notify("ToggleMobQuestHUD", !disable);
        SetSubscribeBtnVisibility(!disable && GameSettings.isFreePlayMode);
    }

    /// <summary>
    /// Showing adds DressZing, SwitchZing and, when allowed, Decorate; hiding clears all four
    /// _EditPanel bits at once, Builder included.
    /// </summary>
    public void ToggleEditPanel(bool visible)
    {
        if (visible)
        {
            CurrentVisibleButtons |= HUDButtons.DressZing;
            ShowSwitchZingButton();
            ShowEditorButtons();
        }
        else
        {
            CurrentVisibleButtons &= ~HUDButtons._EditPanel;
        }
    }

    /// <summary>
    /// Edits only the DockToggle bit in the mask; the widget itself is handled by
    /// SetInventoryBtnVisibility.
    /// </summary>
    public void ToggleInventoryBtn(bool visible)
    {
        if (visible)
            CurrentVisibleButtons |= HUDButtons.DockToggle;
        else
            CurrentVisibleButtons &= ~HUDButtons.DockToggle;
    }

    /// <summary>
    /// Edits only the Emotes bit; SetEmotesBtnVisibility handles the widget.
    /// </summary>
    public void ToggleEmotesBtn(bool visible)
    {
        if (visible)
            CurrentVisibleButtons |= HUDButtons.Emotes;
        else
            CurrentVisibleButtons &= ~HUDButtons.Emotes;
    }

    /// <summary>
    /// Closes an open NPC or home store before the tutorial panel and reopens it after the pop.
    /// Blur is added on open only when the tutorial is not auto-displayed, but always removed on
    /// close.
    /// </summary>
    public void ToggleTutorialPanelHUD(bool visible)
    {
        if (visible)
        {
            CloseNPCStore();
            PushMenuStack(MenuState.HelpGuide);
            DisplayMultiplayerHUD(false);
            ToggleMainHUD(false);
            SetBuildModePanelVisibility(false);
            DisableTravelButton(true);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            // Clears only the Experience bit and keeps every other button as it was.
            CurrentVisibleButtons = CurrentVisibleButtons & ~HUDButtons.Experience;
            SetTaskFriendListBtnVisibility(false);
            SetTaskDialoguesVisibility(false);
            SetMicroGameVisibility(false);
            if (!USTutorialInterface.autoDisplay)
            {
                BackgroundBlur(true);
            }
        }
        else
        {
            BackgroundBlur(false);
            ToggleMainHUD(true);
            SetBuildModePanelVisibility(true);
            DisableTravelButton(false);
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            SetTaskFriendListBtnVisibility(true);
            SetTaskDialoguesVisibility(true);
            ShowDefaultHUD();
            SetMicroGameVisibility(true);
            DisplayMultiplayerHUD(true);
            PopMenuStack(MenuState.HelpGuide);
            OpenNPCStore();
        }
    }

    /// <summary>
    /// Hides the fishing reward window behind mission details and shows it again on close.
    /// </summary>
    public void ToggleMissionDetailsHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.MissionDetails);
            ToggleMainHUD(false);
            SetFishingRewardVisibility(false);
        }
        else
        {
            SetFishingRewardVisibility(true);
            ToggleMainHUD(true);
            PopMenuStack(MenuState.MissionDetails);
        }
    }

    /// <summary>
    /// Does nothing while multiplayer blocks showing. Otherwise it sets the main HUD interface,
    /// then the rest of the HUD only when none of the listed full-screen menus is open. For
    /// example, with Options open a call with true shows the main interface but leaves missions,
    /// buttons and portrait unchanged.
    /// </summary>
    public void ToggleMainHUD(bool visible)
    {
        if (IsMultiplayerClosed(visible))
        {
            USHUDInterface.IsVisible = visible;
            if (!IsMenuVisible(MenuState.DressZing | MenuState.WorldShop | MenuState.NPCShop | MenuState.Task |
                               MenuState.HelpGuide | MenuState.TaskDescription | MenuState.TaskDeclined |
                               MenuState.Options | MenuState.HomeShop | MenuState.Microgame |
                               MenuState.AquariumEdit | MenuState.WheelGame))
            {
                USHomeEditInterface.IsVisible = visible;
                MissionHUDVisibility(visible);
                ConsumableItemsManager.Instance.ShowUI(visible);
                NotificationService<bool>.Notify("ToggleMobQuestHUD", visible);
                TaskGUI.Instance.ToggleNewTaskAlertVisibility(visible);
                // Runs on hide as well, so the button mask is reset to the default set either way.
                ShowDefaultHUD();
                // The portrait comes back only if the user had chosen it visible.
                if (USUserTogglePortrait.isUserSetVisible)
                {
                    USUserTogglePortrait.RestorePortrait();
                }
            }
        }
    }

    /// <summary>
    /// Shows the crystal counter and hides the main HUD while multiplayer runs, pushing on show and
    /// popping on hide.
    /// </summary>
    public void ToggleMultiPlayerHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.MultiPlayer);
        }

        DisplayMultiplayerHUD(visible);
        ToggleMainHUD(!visible);
        ConsumableItemsManager.Instance.ShowUI(visible);

        if (!visible)
        {
            PopMenuStack(MenuState.MultiPlayer);
        }
    }

    /// <summary>
    /// Opening switches the GUI state to Task. Closing first pops every screen above Task, so the
    /// final pop takes the top-of-stack path. If Task is not on the stack at all, PopUntil empties
    /// it.
    /// </summary>
    public void ToggleTaskHUD(bool visible, USMenuScreen menuScript)
    {
        if (visible)
        {
            PushMenuStack(MenuState.Task, menuScript);
            GUIStateManager.Instance.currentState = GUIStateManager.State.Task;
            USHUDInterface.IsVisible = false;
        }
        else
        {
            // Only needed when something was opened over the task screen.
            if (mMenuStack.Count > 0 && mMenuStack.Peek() != MenuState.Task)
            {
                PopUntil(MenuState.Task);
            }
            USHUDInterface.IsVisible = true;
            GUIStateManager.Instance.currentState = GUIStateManager.State.Main;
            PopMenuStack(MenuState.Task);
        }
    }

    /// <summary>
    /// Hides most HUD layers behind the exit prompt and closes any NPC store around it; blur is
    /// skipped in both directions during the intro.
    /// </summary>
    public void ToggleExitMessage(bool visible)
    {
        if (visible)
        {
            CloseNPCStore();
            PushMenuStack(MenuState.ExitMessage);
            DisplayMultiplayerHUD(false);
            SetTaskDialoguesVisibility(false);
            ToggleMainHUD(false);
            SetBuildModePanelVisibility(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            SetMicroGameVisibility(false);
            if (!GameSettings.isIntro)
            {
                BackgroundBlur(true);
            }
        }
        else
        {
            if (!GameSettings.isIntro)
            {
                BackgroundBlur(false);
            }
            DisplayMultiplayerHUD(true);
            ToggleMainHUD(true);
            SetTaskDialoguesVisibility(true);
            SetBuildModePanelVisibility(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            SetMicroGameVisibility(true);
            PopMenuStack(MenuState.ExitMessage);
            OpenNPCStore();
        }
    }

    /// <summary>
    /// Same pattern as the exit message, with blur on both paths.
    /// </summary>
    public void ToggleOutsideLinkConfirmation(bool visible)
    {
        if (visible)
        {
            CloseNPCStore();
            PushMenuStack(MenuState.OutsideLink);
            DisplayMultiplayerHUD(false);
            SetBuildModePanelVisibility(false);
            SetTaskDialoguesVisibility(false);
            ToggleMainHUD(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            SetMicroGameVisibility(false);
            BackgroundBlur(true);
        }
        else
        {
            BackgroundBlur(false);
            ToggleMainHUD(true);
            SetTaskDialoguesVisibility(true);
            SetBuildModePanelVisibility(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            SetMicroGameVisibility(true);
            DisplayMultiplayerHUD(true);
            PopMenuStack(MenuState.OutsideLink);
            OpenNPCStore();
        }
    }

    /// <summary>
    /// Also hides the journal layouts while the subscribe prompt is up; pushing Subscribe moves its
    /// layout to the front frame list.
    /// </summary>
    public void ToggleSubscribeHUD(bool visible)
    {
        if (visible)
        {
            CloseNPCStore();
            PushMenuStack(MenuState.Subscribe);
            DisplayMultiplayerHUD(false);
            SetTaskDialoguesVisibility(false);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            BackgroundBlur(true);
            ToggleMainHUD(false);
            SetMicroGameVisibility(false);
            SetBuildModePanelVisibility(false);
            SetJournalVisibility(false);
        }
        else
        {
            BackgroundBlur(false);
            ToggleMainHUD(true);
            SetTaskDialoguesVisibility(true);
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            SetMicroGameVisibility(true);
            SetBuildModePanelVisibility(true);
            SetJournalVisibility(true);
            DisplayMultiplayerHUD(true);
            PopMenuStack(MenuState.Subscribe);
            OpenNPCStore();
        }
    }

    /// <summary>
    /// Keeps the top-right group visible by default.
    /// </summary>
    public void ToggleTaskDescriptionHUD(bool visible)
    {
        ToggleTaskDescriptionHUD(visible, true);
    }

    /// <summary>
    /// Opening hides every other HUD_Layout child and the editor buttons and blocks input on the
    /// job frame; closing gives the job frame back to its children and returns missions only if
    /// topRightVisible.
    /// </summary>
    public void ToggleTaskDescriptionHUD(bool visible, bool topRightVisible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.TaskDescription);
            HideEditorButtons();
            ShowTopRightHUDOnly(true, topRightVisible);
            SetMultiPlayerQuestVisibility(true);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            SetTaskFriendListBtnVisibility(false);
            SetReturnToNPCVisibility(false);
            SetIncompleteTaskVisibility(false);

            UIWidget jobFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
            if (jobFrame != null && jobFrame.visible)
            {
                // Input is blocked only if the job frame is showing, so its children cannot be
                // clicked under the description.
                jobFrame.eventHandling = (uint)UIWidget.EventHandling.None;
            }
        }
        else
        {
            UIWidget jobFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
            if (jobFrame != null && jobFrame.visible)
            {
                // Restores child event handling only for a visible job frame, matching the open
                // path.
                jobFrame.eventHandling = (uint)UIWidget.EventHandling.Children;
            }

            SetReturnToNPCVisibility(true);
            SetIncompleteTaskVisibility(true);
            SetTaskFriendListBtnVisibility(true);
            MissionHUDVisibility(topRightVisible);
            ConsumableItemsManager.Instance.ShowUI(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            ShowTopRightHUDOnly(false, topRightVisible);
            ShowEditorButtons();
            PopMenuStack(MenuState.TaskDescription);
        }
    }

    /// <summary>
    /// Closes the NPC store, hides the HUD and blurs behind the options screen; closing reverses
    /// each step, pops, then reopens the store.
    /// </summary>
    public void ToggleOptions(bool visible)
    {
        if (visible)
        {
            CloseNPCStore();
            PushMenuStack(MenuState.Options);
            ToggleMainHUD(false);
            SetBuildModePanelVisibility(false);
            // Clears only the Experience bit.
            CurrentVisibleButtons = CurrentVisibleButtons & ~HUDButtons.Experience;
            SetTaskFriendListBtnVisibility(false);
            SetTaskDialoguesVisibility(false);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            SetMicroGameVisibility(false);
            DisplayMultiplayerHUD(false);
            BackgroundBlur(true);
        }
        else
        {
            BackgroundBlur(false);
            DisplayMultiplayerHUD(true);
            SetTaskFriendListBtnVisibility(true);
            SetTaskDialoguesVisibility(true);
            ToggleMainHUD(true);
            SetBuildModePanelVisibility(true);
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            SetMicroGameVisibility(true);
            PopMenuStack(MenuState.Options);
            OpenNPCStore();
        }
    }

    /// <summary>
    /// Same shape as ToggleOptions for the game settings screen, without the mission and consumable
    /// calls.
    /// </summary>
    public void ToggleGameSettings(bool visible)
    {
        if (visible)
        {
            CloseNPCStore();
            PushMenuStack(MenuState.GameSettings);
            DisplayMultiplayerHUD(false);
            ToggleMainHUD(false);
            SetBuildModePanelVisibility(false);
            CurrentVisibleButtons = CurrentVisibleButtons & ~HUDButtons.Experience;
            SetTaskFriendListBtnVisibility(false);
            SetTaskDialoguesVisibility(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            SetMicroGameVisibility(false);
            BackgroundBlur(true);
        }
        else
        {
            BackgroundBlur(false);
            SetTaskFriendListBtnVisibility(true);
            SetTaskDialoguesVisibility(true);
            ToggleMainHUD(true);
            SetBuildModePanelVisibility(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            SetMicroGameVisibility(true);
            DisplayMultiplayerHUD(true);
            PopMenuStack(MenuState.GameSettings);
            OpenNPCStore();
        }
    }

    /// <summary>
    /// Same shape again for the logout prompt; blur is removed just before the pop.
    /// </summary>
    public void ToggleLogout(bool visible)
    {
        if (visible)
        {
            CloseNPCStore();
            PushMenuStack(MenuState.Logout);
            ToggleMainHUD(false);
            SetTaskFriendListBtnVisibility(false);
            SetTaskDialoguesVisibility(false);
            SetBuildModePanelVisibility(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            SetMicroGameVisibility(false);
            DisplayMultiplayerHUD(false);
            BackgroundBlur(true);
        }
        else
        {
            DisplayMultiplayerHUD(true);
            SetTaskFriendListBtnVisibility(true);
            SetTaskDialoguesVisibility(true);
            ToggleMainHUD(true);
            SetBuildModePanelVisibility(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            SetMicroGameVisibility(true);
            BackgroundBlur(false);
            PopMenuStack(MenuState.Logout);
            OpenNPCStore();
        }
    }

    /// <summary>
    /// Keeps only the top-right group of the HUD visible while a declined-task prompt shows.
    /// </summary>
    public void ToggleTaskDeclinedHUD(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.TaskDeclined);
            ShowTopRightHUDOnly(true, true);
            SetMultiPlayerQuestVisibility(true);
        }
        else
        {
            ShowTopRightHUDOnly(false, true);
            PopMenuStack(MenuState.TaskDeclined);
        }
    }

    /// <summary>
    /// PopMenuStack treats TutorialArrow specially and keeps it on top when a screen below it is
    /// re-entered.
    /// </summary>
    public void ToggleTutorialArrow(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.TutorialArrow);
            SetTutorialArrowVisibility(true);
        }
        else
        {
            SetTutorialArrowVisibility(false);
            PopMenuStack(MenuState.TutorialArrow);
        }
    }

    /// <summary>
    /// Registers the microgame task script from JobFrame, so the push calls its OnOpen; closing
    /// slides the task description away before the pop.
    /// </summary>
    public void ToggleMicrogameHUD(bool visible)
    {
        if (visible)
        {
            USMicrogameTaskUI taskUI = null;
            UIWidget jobFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
            if (jobFrame != null)
            {
                taskUI = jobFrame.GetScript<USMicrogameTaskUI>();
            }
            PushMenuStack(MenuState.Microgame, taskUI);
            SetPublicChatLogState(ChatLogState.Closed);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
        }
        else
        {
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            ConsumableItemsManager.Instance.ShowUI(true);
            SetPublicChatLogState(ChatLogState.Restored);
            SlideTaskDescriptionOffscreen();
            PopMenuStack(MenuState.Microgame);
        }
    }

    /// <summary>
    /// Only the direct children named TopRight and the yellow home edit bar wrapper are switched;
    /// other children and the menu stack are untouched.
    /// </summary>
    public void ToggleHomeUpgradeHUD(bool visible)
    {
        UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
        if (hudLayout != null)
        {
            foreach (UIWidget child in hudLayout.children)
            {
                if (child.name == "TopRight" || child.name == "HomeEditBarYellow Wrapper")
                {
                    child.visible = !visible;
                }
            }
        }
    }

    /// <summary>
    /// Opening closes non-shop windows, hides the HUD, then blurs and pauses only when needed.
    /// mBlurred and mPlayerPaused record whether blur and pause were already in place before
    /// opening, so closing undoes only what opening added.
    /// </summary>
    public void ToggleNotifications(bool visible)
    {
        if (visible)
        {
            // Result feeds the two checks below: when a window was just closed, its blur and pause
            // cannot be reused.
            bool closedWindows = CloseWindows(false);
            CloseNPCStore();
            PushMenuStack(MenuState.Notification);
            ToggleMainHUD(false);
            SetTaskFriendListBtnVisibility(false);
            SetTaskDialoguesVisibility(false);
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            SetMultiPlayerQuestVisibility(false);
            DisplayMultiplayerHUD(false);
            SetMicroGameVisibility(false);
            SetBuildModePanelVisibility(false);
            SetAquariumEditorVisibility(false);

            // True only when a blur component already exists and no window was closed. For example
            // with Options open, CloseWindows closes it, closedWindows is true, mBlurred is false,
            // and blur is applied here and removed on close.
            mBlurred = _blurObject != null && _blurObject.GetComponent<AddBlurredBackground>() != null && !closedWindows;
            if (!mBlurred)
            {
                BackgroundBlur(true);
            }

            // Same rule for pausing: an existing pause is reused only when no window was closed
            // just before.
            mPlayerPaused = PlayerController.IsUIPaused && !closedWindows;
            if (!mPlayerPaused)
            {
                USPausePlayer.PausePlayer();
            }
        }
        else
        {
            // Resumes only a pause that this method added.
            if (!mPlayerPaused)
            {
                USResumePlayer.ResumePlayer();
            }
            mPlayerPaused = false;

            // Removes only a blur that this method added.
            if (!mBlurred)
            {
                BackgroundBlur(false);
            }
            mBlurred = false;

            SetTaskFriendListBtnVisibility(true);
            SetTaskDialoguesVisibility(true);
            ToggleMainHUD(true);
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            SetMultiPlayerQuestVisibility(true);
            DisplayMultiplayerHUD(true);
            SetMicroGameVisibility(true);
            SetBuildModePanelVisibility(true);
            SetAquariumEditorVisibility(true);
            PopMenuStack(MenuState.Notification);
            OpenNPCStore();
        }
    }

    /// <summary>
    /// The broadcast goes out before the branch, so it fires for both open and close.
    /// </summary>
    public void ToggleWheelGameHUD(bool visible)
    {
        NotificationService<bool>.Notify("ToggleMobQuestHUD", !visible);
        if (visible)
        {
            PushMenuStack(MenuState.WheelGame);
            // Only Guide, Settings and LogOut remain during the wheel game.
            CurrentVisibleButtons = HUDButtons._SystemButtons;
            SetPublicChatLogState(ChatLogState.Closed);
            ChatManager.Instance.ShowChat(false);
            USUserTogglePortrait.HidePortrait();
            MissionHUDVisibility(false);
            ConsumableItemsManager.Instance.ShowUI(false);
            SetChatSystemUI(false);
            // Hides the whole dock widget, which the close path shows again.
            ShowDock(false);
        }
        else
        {
            ShowDefaultHUD();
            ShowDock(true);
            SetChatSystemUI(true);
            MissionHUDVisibility(true);
            ConsumableItemsManager.Instance.ShowUI(true);
            USUserTogglePortrait.RestorePortrait();
            ChatManager.Instance.ShowChat(true);
            SetPublicChatLogState(ChatLogState.Restored);
            PopMenuStack(MenuState.WheelGame);
        }
    }

    /// <summary>
    /// Pure stack bookkeeping; CloseWindowsIteration destroys the consumable layout for this state.
    /// </summary>
    public void ToggleUseConsumables(bool visible)
    {
        if (visible)
            PushMenuStack(MenuState.UseConsumables);
        else
            PopMenuStack(MenuState.UseConsumables);
    }

    /// <summary>
    /// Pure stack bookkeeping; RemoveCancelConsumableWindow does the widget work.
    /// </summary>
    public void ToggleCancelConsumables(bool visible)
    {
        if (visible)
            PushMenuStack(MenuState.CancelConsumables);
        else
            PopMenuStack(MenuState.CancelConsumables);
    }

    /// <summary>
    /// Empties the button mask and maximizes the dock for trading, and forces the public chat log
    /// open; closing restores the log to the user's own state.
    /// </summary>
    public void ToggleTrading(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.Trading);
            USUserToggleDock.MaximizeDock();
            SetEmotesBtnVisibility(false);
            CurrentVisibleButtons = HUDButtons.None;
            DisableTravelButton(true);
            DisableStoreButton(true);
            SetPortraitBtnVisibility(false);
            SetMiniMapBtnVisibility(false);
            SetMessageCenterBtnVisibility(false);
            SetPublicChatLogState(ChatLogState.Open);
            USUserTogglePortrait.HidePortrait();
            MissionHUDVisibility(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
            ConsumableItemsManager.Instance.ShowUI(false);
        }
        else
        {
            ShowDefaultHUD();
            DisableTravelButton(false);
            DisableStoreButton(false);
            SetPortraitBtnVisibility(true);
            SetMiniMapBtnVisibility(true);
            SetEmotesBtnVisibility(true);
            SetMessageCenterBtnVisibility(true);
            SetPublicChatLogState(ChatLogState.Restored);
            USUserToggleDock.RestoreDock();
            USUserTogglePortrait.RestorePortrait();
            MissionHUDVisibility(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            ConsumableItemsManager.Instance.ShowUI(true);
            PopMenuStack(MenuState.Trading);
        }
    }

    /// <summary>
    /// Hides the main HUD and crystal counter while the store overlay is up.
    /// </summary>
    public void ToggleSteamStore(bool visible)
    {
        if (visible)
        {
            PushMenuStack(MenuState.SteamStore);
            ToggleMainHUD(false);
            DisplayMultiplayerHUD(false);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
        }
        else
        {
            ToggleMainHUD(true);
            DisplayMultiplayerHUD(true);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
            PopMenuStack(MenuState.SteamStore);
        }
    }

    /// <summary>
    /// Closes the open windows one by one until none is left to close.
    /// </summary>
    /// <param name="closeShops"></param>
    /// <returns>true if at least one window was closed</returns>
    public bool CloseWindows(bool closeShops)
    {
        bool closedAny = false;
        bool closed = false;
        do
        {
            closed = CloseWindowsIteration(closeShops);
            if (closed)
            {
                closedAny = true;
            }
        }
        while (closed);
        return closedAny;
    }

    /// <summary>
    /// Closes whatever screen is on top and returns false when it cannot. Shops and home shop close
    /// only when closeShops is true, and screens with no case here end the loop in CloseWindows.
    /// </summary>
    private bool CloseWindowsIteration(bool closeShops)
    {
        bool closed = true;
        UIWidget widget;
        MenuState current = GetCurrentMenu();

        switch (current)
        {
            // A cancel dialog on top is removed by the shared helper.
            case MenuState.CancelConsumables:
                RemoveCancelConsumableWindow();
                break;

            case MenuState.UseConsumables:
                widget = UIManager.Instance.root.FindWidget("root uiwidget Supersnack_Layout");
                if (widget != null)
                {
                    widget.DestroySelf();
                }
                // The event fires even when the layout was not found, so listeners still see a
                // cancel.
                EventReceiver.TriggerEvent("UseConsumableItem: Click", "False");
                // Forces a UIManager LateUpdate right away so the change is processed within this
                // pass.
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.SteamStore:
                SteamStoreManager.Instance.CloseStore();
                break;

            case MenuState.Trading:
                TradingManager.Instance.StopTradingSession();
                break;

            case MenuState.WorldShop:
                if (closeShops)
                    USWorldShopManager.Instance.Close();
                else
                    closed = false;
                // Leaving closed false here stops CloseWindows with the shop still on top.
                break;

            case MenuState.NPCShop:
                if (closeShops)
                    USNPCStoreManager.Instance.Close(true);
                else
                    closed = false;
                break;

            case MenuState.HelpGuide:
                widget = UIManager.Instance.root.FindWidget("root uiwidget HelpGuide_Layout");
                if (widget != null)
                {
                    widget.visible = false;
                }
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.Subscribe:
                widget = UIManager.Instance.root.FindWidget("root uiwidget Free_Play_Layout");
                if (widget != null)
                {
                    widget.visible = false;
                }
                // This case pops its own state, since hiding the layout alone does not.
                PopMenuStack(current);
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.ZoneMap:
                // The close-button event fires first, then the NPC card layout is destroyed and
                // the map closed.
                EventReceiver.TriggerEvent("CloseButtonPressed: Click", null);
                widget = UIManager.Instance.root.FindWidget("root uiwidget ZoneMapNPCCard_Layout");
                if (widget != null)
                {
                    widget.DestroySelf();
                }
                ZoneMap.Instance.CloseMap();
                break;

            case MenuState.Journal:
                JournalManager.Instance.Close();
                break;

            case MenuState.MessageCenter:
                MessageCenterGUI.Instance.Close();
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.GameSettings:
                widget = UIManager.Instance.root.FindWidget("root uiwidget Settings_Layout");
                if (widget != null)
                {
                    widget.DestroySelf();
                }
                PopMenuStack(current);
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.MissionDetails:
                MissionController.Instance.HideMission();
                RemoveMobQuestDetails();
                break;

            case MenuState.Logout:
                widget = UIManager.Instance.root.FindWidget("root uiwidget Logout_Layout");
                if (widget != null)
                {
                    widget.DestroySelf();
                }
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.Options:
                widget = UIManager.Instance.root.FindWidget("root uiwidget Options_Layout");
                if (widget != null)
                {
                    widget.DestroySelf();
                }
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.OutsideLink:
                widget = UIManager.Instance.root.FindWidget("root uiwidget OutsideLink_Layout");
                if (widget != null)
                {
                    widget.DestroySelf();
                }
                PopMenuStack(current);
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.ExitMessage:
                widget = UIManager.Instance.root.FindWidget("root uiwidget ExitMessage_Layout");
                if (widget != null)
                {
                    widget.DestroySelf();
                }
                EventReceiver.TriggerEvent("CancelQuit: Click", null);
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.Notification:
                // Notifications close only when closeShops is true. The known reward layouts are
                // tried in order, and only the first one found is closed in this pass.
                widget = null;
                if (closeShops)
                {
                    widget = UIManager.Instance.root.FindWidget("root uiwidget CollectionComplete_Layout");
                    if (widget != null)
                    {
                        EventReceiver.TriggerEvent("CollectionCloseButtonPressed: Click", null);
                    }

                    // Each later lookup runs only while no earlier layout was found, so a pass
                    // never closes two notifications at once.
                    if (widget == null)
                    {
                        widget = UIManager.Instance.root.FindWidget("root uiwidget E_Store_Points");
                        if (widget != null)
                        {
                            widget.DestroySelf();
                            EventReceiver.TriggerEvent("CloseEstorePoints: Click", null);
                        }
                    }

                    if (widget == null)
                    {
                        widget = UIManager.Instance.root.FindWidget("root uiwidget PrivazaWorldReward_Layout");
                        if (widget != null)
                        {
                            widget.DestroySelf();
                            EventReceiver.TriggerEvent("AcceptButtonPressed: Click", null);
                        }
                    }

                    if (widget == null)
                    {
                        widget = UIManager.Instance.root.FindWidget("root uiwidget E_Store_FreePlay_Layout");
                        if (widget != null)
                        {
                            EventReceiver.TriggerEvent("CloseEstore: Click", null);
                        }
                    }

                    if (widget == null)
                    {
                        widget = UIManager.Instance.root.FindWidget("root uiwidget ItemReward_Layout");
                        if (widget != null)
                        {
                            EventReceiver.TriggerEvent("ItemButtonPressed: Click", "Close");
                        }
                    }
                }

                // A null widget means no known notification layout was found or shops were not
                // allowed, so this pass reports nothing closed.
                if (widget != null)
                    UIManager.Instance.LateUpdate();
                else
                    closed = false;
                break;

            case MenuState.HomeShop:
                if (closeShops)
                    HomeShopManager.Instance.CloseUI(true);
                else
                    closed = false;
                break;

            // Also reached when the stack is empty, since GetCurrentMenu then returns
            // MainDefaultHUD.
            default:
                closed = false;
                break;
        }

        return closed;
    }

    /// <summary>
    /// Destroys the same consumable layout the UseConsumables case destroys, but fires the cancel
    /// event instead of the use event.
    /// </summary>
    public void RemoveCancelConsumableWindow()
    {
        UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Supersnack_Layout");
        if (widget != null)
        {
            widget.DestroySelf();
        }
        EventReceiver.TriggerEvent("CancelConsumableItem: Click", "False");
        UIManager.Instance.LateUpdate();
    }

    /// <summary>
    /// A single pass over the top screen for the states CloseWindows does not handle; unlike
    /// CloseWindows it does not loop.
    /// </summary>
    public bool CloseSpecialWindows()
    {
        bool closed = true;
        UIWidget widget;
        MenuState current = GetCurrentMenu();

        switch (current)
        {
            case MenuState.AquariumEdit:
                widget = UIManager.Instance.root.FindWidget("root uiwidget Aquarium_Layout");
                if (widget != null)
                {
                    widget.DestroySelf();
                }
                UIManager.Instance.LateUpdate();
                break;

            case MenuState.WheelGame:
                WheelGameManager.Instance.CancelGame();
                break;

            case MenuState.TaskDescription:
            case MenuState.TaskDeclined:
                // Tries the first task layout, then the second, and destroys whichever is found
                // first.
                widget = UIManager.Instance.root.FindWidget("root uiwidget TaskV1_Layout");
                if (widget == null)
                {
                    widget = UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout");
                }
                if (widget != null)
                {
                    widget.DestroySelf();
                }

                // A task still being viewed is declined as part of closing its dialog.
                if (TaskController.Instance.viewingTask != null)
                {
                    TaskController.Instance.viewingTask.Decline();
                }

                // The matching toggle restores the HUD and pops the state that was on top.
                if (current == MenuState.TaskDescription)
                    ToggleTaskDescriptionHUD(false);
                else
                    ToggleTaskDeclinedHUD(false);

                UIManager.Instance.LateUpdate();
                break;

            // Only stops the sequence; the sequence's own close path is left to handle the HUD.
            case MenuState.RewardSequence:
                RewardSequenceManager.Instance.StopSequence();
                break;

            default:
                closed = false;
                break;
        }

        return closed;
    }

    /// <summary>
    /// Like the setters below, returns early without a UIManager and does nothing when the widget
    /// is not found.
    /// </summary>
    private void SetMinimazedDocUI(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget minimazedDock = UIManager.Instance.root.FindWidget("Minimazed Dock");
        if (minimazedDock != null)
        {
            minimazedDock.visible = visible;
        }
    }

	/// <summary>
	/// Switches only the ChatSystem widget; ChangeDock also sets this widget, so whichever runs
	/// last decides.
	/// </summary>
	private void SetChatSystemUI(bool visible)
	{
		if( null == UIManager.Instance )
			return;
		UIWidget chat = UIManager.Instance.root.FindWidget("ChatSystem");
		if( chat != null )
		{
			chat.visible = visible;
		}	
	}

    private void SetQuickChatButton(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget quickBtn = UIManager.Instance.root.FindWidget("QuickChat");
        if (quickBtn != null)
        {
            quickBtn.visible = visible;
        }
    }

    /// <summary>
    /// Show | Hide Clothing Filter button
    /// </summary>
    /// <param name="visible"></param>
    private void SetClothingFilterBtn(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget btn = UIManager.Instance.root.FindWidget("PetFilterBtn");
        if (btn != null)
        {
            btn.visible = visible;
        }
    }

    /// <summary>
    /// Show | Hide Consumables Filter button
    /// </summary>
    /// <param name="visible"></param>
    private void SetConsumablesFilterBtn(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget btn = UIManager.Instance.root.FindWidget("ConsumablesFilterBtn");
        if (btn != null)
        {
            btn.visible = visible;
        }
    }

    /// <summary>
    /// Show | Hide Building Filter button
    /// </summary>
    /// <param name="visible"></param>
    private void SetBuildingFilterButton(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget btn = UIManager.Instance.root.FindWidget("BuildFilterBtn");
        if (btn != null)
        {
            btn.visible = visible;
        }
    }

    /// <summary>
    /// Show | Hide House Filter button
    /// </summary>
    /// <param name="visible"></param>
    private void SetHouseFilterButton(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget btn = UIManager.Instance.root.FindWidget("HomeFilterBtn");
        if (btn != null)
        {
            btn.visible = visible;
        }
    }

    /// <summary>
    /// Show | Hide Yard Filter button
    /// </summary>
    /// <param name="visible"></param>
    private void SetYardFilterButton(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget btn = UIManager.Instance.root.FindWidget("YardFilterBtn");
        if (btn != null)
        {
            btn.visible = visible;
        }
    }

	/// <summary>
	/// Show or hide the message center button.
	/// </summary>
	/// <param name="visible"></param>
	public void SetMessageCenterBtnVisibility( bool visible )
	{
		// Hides both the button and its new-message marker; the marker shows only when the button
		// is visible and MessageCenterManager reports a new notification.
		if( null == UIManager.Instance )
			return;
		UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
		if( hudLayout != null )
        {
            UIWidget msgBtn = hudLayout.FindWidget("NotificationBtn");
            if (msgBtn != null)
            {
                msgBtn.visible = visible;
            }

            UIWidget newMessageIndicator = hudLayout.FindWidget("Notification");
            if (newMessageIndicator != null)
            {
                newMessageIndicator.visible = (visible && MessageCenterManager.Instance.newNotification);
            }			
		}		
	}

    /// <summary>
    /// Show or hide the Public Chat Log.
    /// </summary>
    private void SetPublicChatLogState(ChatLogState chatLogState)
    {
        // Works through the USTogglePublicChatLog script on the chat expand button and returns
        // quietly if either is not found. Closed and Open change the log only when it is in the
        // other state.
        if (null == UIManager.Instance)
            return;
        UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
        if (hudLayout != null)
        {
            UIWidget chatLogBtn = hudLayout.FindWidget("ChatExpandBtn");
            if (chatLogBtn != null)
            {
                USTogglePublicChatLog chatScript = chatLogBtn.GetScript<USTogglePublicChatLog>();
                if (chatScript == null)
                    return;

                // Set to close
                if (chatLogState == ChatLogState.Closed)
                {
                    if (chatScript.isChatLogVisible)
                        chatScript.SetToClosedState(); 
                }
                // Set to open
                else if (chatLogState == ChatLogState.Open)
                {
                    if (!chatScript.isChatLogVisible)
                        chatScript.SetToOpenState();
                }
                // Restore
                else
                {
                    // Restored puts the log back to whatever state the user last chose.
                    chatScript.RestoreUseSetState();    
                }   
            }       
        }       
    }


    /// <summary>
    /// Show Subscribe button.
    /// </summary>
    /// <param name="visible"></param>
    public void SetSubscribeBtnVisibility(bool visible)
    {
        // The same named button exists on the main HUD and on the job frame, and both are set.
        if (null == UIManager.Instance)
            return;

        // Update Subscribe button on the HUD
        UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
        if (hudLayout != null)
        {
            UIWidget emotesBtn = hudLayout.FindWidget("Subscribe BTN");
            if (emotesBtn != null)
            {
                emotesBtn.visible = visible;
            }
        }

        // Update Subscribe on the Task HUD
        UIWidget jobFrameHUD = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
        if (jobFrameHUD != null)
        {
            UIWidget emotesBtn = jobFrameHUD.FindWidget("Subscribe BTN");
            if (emotesBtn != null)
            {
                emotesBtn.visible = visible;
            }
        }
    }

	/// <summary>
	/// Show or hide the emotes button.
	/// </summary>
	/// <param name="visible"></param>
	public void SetEmotesBtnVisibility( bool visible )
	{
		// Hiding the emotes button also closes an open backpack and fires the emotes toggle event;
		// showing never reopens the backpack.
		if( null == UIManager.Instance )
			return;

        UIWidget emotesBtn = UIManager.Instance.root.FindWidget("EmotesBtn");
        if (emotesBtn != null)
        {
            emotesBtn.visible = visible;
        }
        
        // need to make sure we always hide other UI items when we hide the Emotes button
        UIWidget backPackBtn = UIManager.Instance.root.FindWidget("BackPack");
        // Acts only when hiding and the backpack is showing, so repeated hide calls fire the event
        // once.
        if( backPackBtn != null && backPackBtn.visible && visible == false)
        {
            backPackBtn.visible = visible;
            
            EventReceiver.TriggerEvent("EmotesToggle: Click", null);
        }
                
	}
	
	/// <summary>
	/// Show or hide the friends list button.
	/// </summary>
	/// <param name="visible"></param>
	public void SetTaskFriendListBtnVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
		UIWidget friendsBtn = UIManager.Instance.root.FindWidget("TaskFriendListBtn");
        if (friendsBtn != null)
        {
            friendsBtn.visible = visible;
        }
	}
	
	/// <summary>
	/// Show or hide the task dialogue artifcat.
	/// </summary>
	/// <param name="visible"></param>
	public void SetTaskDialoguesVisibility( bool visible )
	{
        // All three task-related layouts follow the same flag; any that are not found are skipped.
        UIWidget taskV1Widget = UIManager.Instance.root.FindWidget("root uiwidget TaskV1_Layout");
        if (taskV1Widget != null)
        {
            taskV1Widget.visible = visible;
        }

        UIWidget taskV2Widget = UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout");
        if (taskV2Widget != null)
        {
            taskV2Widget.visible = visible;
        }

        UIWidget karmaWidget = UIManager.Instance.root.FindWidget("root uiwidget KarmasWheel_Layout");
        if (karmaWidget != null)
        {
            karmaWidget.visible = visible;
        }
	}
	
	/// <summary>
	/// Show or hide the portrait button.
	/// </summary>
	/// <param name="visible"></param>
	public void SetPortraitBtnVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
		UIWidget portraitBtn = UIManager.Instance.root.FindWidget("PortraitButton");
		if( portraitBtn != null )
		{
			portraitBtn.visible = visible;
		}
	}
	
	/// <summary>
	/// Show or hide the help and options buttons.
	/// </summary>
	/// <param name="visible"></param>
    public void SetHelpAndOptionsBtnVisibility(bool visible)
	{
		if( null == UIManager.Instance )
			return;
		// Hides or shows the whole TopRight group, not only the help and options buttons.
		UIWidget topRight = UIManager.Instance.root.FindWidget("TopRight");
		if( topRight != null )
			topRight.visible = visible;
	}

	/// <summary>
	/// Show or hide the mini map.
	/// </summary>
	/// <param name="visible"></param>
	public void SetMiniMapBtnVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
		// Map clicks are enabled and disabled together with the button, so a hidden button also
		// stops map clicks; nothing changes if the button is not found.
		UIWidget miniMapBtn = UIManager.Instance.root.FindWidget("MiniMapBtn");
		if( miniMapBtn != null )
		{
			miniMapBtn.visible = visible;
			if ( visible )
				ZoneMap.Instance.EnableClick();
			else 
				ZoneMap.Instance.DisableClick();
		}
	}
	
	/// <summary>
	/// Show or hide the inventory button.
	/// </summary>
	/// <param name="visible"></param>
	public void SetInventoryBtnVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
		// Works on the BtnMinDock widget; the DockToggle flag bit is separate and changed by
		// ToggleInventoryBtn.
		UIWidget inventoryBtn = UIManager.Instance.root.FindWidget("BtnMinDock");
		if( inventoryBtn != null )
		{
			inventoryBtn.visible = visible;
		}
	}

    /// <summary>
    /// Show or hide the inventory dock
    /// </summary>
    /// <param name="visible"></param>
    private void SetInventoryDockVisibility(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget inventoryDock = UIManager.Instance.root.FindWidget("Dock");
        if (inventoryDock != null)
        {
            inventoryDock.visible = visible;
        }       
    }
	
	/// <summary>
	/// Show or hide the mini map.
	/// </summary>
	/// <param name="visible"></param>
	private void SetMiniMapDockVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
        UIWidget dock = UIManager.Instance.root.FindWidget("MiniMap");
        if (dock != null)
        {
            dock.visible = visible;
        }
	}

    /// <summary>
    /// Show or hide the toggle portrait or toggle cosmicfrane
    /// </summary>
    /// <param name="visible"></param>
    private void SetPortraitDockVisibility(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget dock = UIManager.Instance.root.FindWidget("Portrait");
        if (dock != null)
        {            
            dock.visible = visible;
        }
    }
	
	/// <summary>
	/// Show or hide the default HUD
	/// </summary>
	/// <param name="visible"></param>
	private void SetDefaultHUDVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
		UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
		if( hudLayout != null )
			hudLayout.visible = visible;
	}

    /// <summary>
    /// Show or hide the money frame (coins/cosmic crystals)
    /// </summary>
    /// <param name="visible"></param>
    private void SetMoneyFrameVisibility(bool visible)
    {
        if (null == UIManager.Instance)
            return;
        UIWidget money = UIManager.Instance.root.FindWidget("MoneyFrame");
        if (money != null)
            money.visible = visible;
    }

	/// <summary>
	/// Show or hide the tutorial arrow.
	/// </summary>
	/// <param name="visible"></param>
	private void SetTutorialArrowVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
		UIWidget tutorialArrow = UIManager.Instance.root.FindWidget("Tutorial Arrow");
		if( tutorialArrow != null )
			tutorialArrow.visible = visible;
	}
	
	/// <summary>
	/// Show or hide the return to NPC HUD.
	/// </summary>
	/// <param name="visible"></param>
	private void SetReturnToNPCVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
		UIWidget returnToNPCHUD = UIManager.Instance.root.FindWidget("root uiwidget Task_Complete_Layout");
		if( returnToNPCHUD != null )
			returnToNPCHUD.visible = visible;
	}
	
	/// <summary>
	/// Shows or hide the incomplete hud.
	/// </summary>
	/// <param name="visible"></param>
	private void SetIncompleteTaskVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
		UIWidget incompleteHUD = UIManager.Instance.root.FindWidget("root uiwidget Task_Incomplete_Layout");
		if( incompleteHUD != null )
			incompleteHUD.visible = visible;
	}
	
	/// <summary>
	/// Show or hide the switch Zing button.
	/// </summary>
	/// <param name="visible"></param>
	private void SetSwitchZingBtnVisibility( bool visible )
	{
		if( null == UIManager.Instance )
			return;
		UIWidget switchPetBtn = UIManager.Instance.root.FindWidget("SwitchPetBtn");
		if( switchPetBtn != null )
		{
			switchPetBtn.visible = visible;
		}
	}
	
	/// <summary>
	/// Toggles the team play visibility.
	/// </summary>
	/// <param name="visible"></param>
	public void SetTeamPlayVisibility( bool visible )
	{
		// Both branches look up the same layout name from MultiplayerQuestController; the flag
		// only chooses the visibility written.
		string TEAM_PLAY_LAYOUT_NAME = MultiplayerQuestController.layoutName;
		if( visible )
		{
			UIWidget teamPlayHUD = UIManager.Instance.root.FindWidget(TEAM_PLAY_LAYOUT_NAME);
			if( teamPlayHUD != null )
			{
				teamPlayHUD.visible = true;
			}
		}
		else
		{
			UIWidget teamPlayHUD = UIManager.Instance.root.FindWidget(TEAM_PLAY_LAYOUT_NAME);
			if( teamPlayHUD != null )
			{
				teamPlayHUD.visible = false;
			}		
		}
	}
	
	/// <summary>
	/// Toggle HUD for Microgame
	/// </summary>
	/// <param name="visible"></param>
	private void SetMicroGameVisibility( bool visible )
	{
		// Finds the microgame object by name in the scene, hides its own widget, then also sets
		// the Game_Nix layout, which may exist independently.
		GameObject go = GameObject.Find("microGame");
		if( go != null )
		{
			MicroGameBehaviour microGame = go.GetComponent<MicroGameBehaviour>();
			
			if( microGame != null && microGame.microgameWidget != null )
				microGame.microgameWidget.visible = visible;
		}
		
		UIFrame microGameHUD = UIManager.Instance.root.FindWidget("root uiwidget Game_Nix_Layout") as UIFrame;
		if( microGameHUD != null )
			microGameHUD.visible = visible;
	}

    private void SetFishingRewardVisibility(bool visible)
    {
        if (null == UIManager.Instance)
            return;

        UIWidget fishRewardWidget = UIManager.Instance.root.FindWidget("root uiwidget RewardWindow_Layout");
        if (fishRewardWidget != null)
            fishRewardWidget.visible = visible;
    }
	
	/// <summary>
	/// Shows only the top right HUD.
	/// </summary>
	private void ShowTopRightHUDOnly( bool active, bool topRightVisible )
	{
		// Hides every HUD_Layout child except TopRight and remembers which children were already
		// hidden. For example with A visible, B hidden, hiding hides A and records B, and
		// restoring shows A and TopRight but leaves B hidden. The portrait camera is disabled
		// while hidden.
		if( null == UIManager.Instance )
			return;
		
		UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
		if( hudLayout != null )
		{	
			// The camera is searched for only when not cached, and the cache is cleared on
			// restore.
			if(mPortraitCam == null) mPortraitCam = GameObject.Find("Portrait Camera");
			if(mPortraitCam != null) mPortraitCam.GetComponent<Camera>().enabled = !active;
			// Missions show only when the full HUD is back and the top-right group is meant to be
			// visible.
			MissionHUDVisibility( !active && topRightVisible );
            ConsumableItemsManager.Instance.ShowUI(!active);
            NotificationService<bool>.Notify("ToggleMobQuestHUD", !active);
			SetMultiPlayerQuestVisibility( !active );
            SetMoneyFrameVisibility(!active);
			
			if( active )
			{
                // A repeat hide call keeps the list from the first call; children hidden by that
                // first call are not added, so the restore still shows them.
                if (!mWidgetsHidden)
                {
                    mHiddenWidgets.Clear();
                }

                foreach (UIWidget widgetToHide in hudLayout.children)
				{
					if( widgetToHide.name == "TopRight" )
					{
						// TopRight follows the caller's flag rather than being hidden.
						widgetToHide.visible = topRightVisible;
					}
					else
					{
						if( widgetToHide.visible )
						{
							widgetToHide.visible = false;
						}
                        else if (!mWidgetsHidden)
                        {
                            // Recorded only on the first hide, before this class hid anything.
                            mHiddenWidgets.Add(widgetToHide);                        
                        }
					}
				}
                mWidgetsHidden = true;
			}
			else
			{
                foreach (UIWidget widgetToShow in hudLayout.children)
				{
					// TopRight is always shown on restore, whatever its flag was on hide.
					if( widgetToShow.name == "TopRight" )
					{						
						widgetToShow.visible = true;
					}
					else if( !mHiddenWidgets.Contains(widgetToShow))
					{
						widgetToShow.visible = true;
					}
				}
                mWidgetsHidden = false;
                mPortraitCam = null;
			}
		}
	}
	
	/// <summary>
	/// Show a previously hidden HUD.
	/// </summary>
	/// <param name="prevMenu"></param>
	void ShowPreviousMenu( MenuState prevMenu )
	{
		// Re-enters a screen that PopMenuStack took off the stack by calling its Toggle or Show
		// method again, which pushes it back and reapplies its HUD layout. States with no case
		// here, such as MessageCenter or ZoneMap, stay off the stack and are dropped.
		switch( prevMenu )
		{
		case MenuState.DressZing:
			// A null script makes PushMenuStack reuse the script already registered for this
			// state, if any.
			ToggleDressingRoomHUD(true, null);
			break;
		case MenuState.HomeEdit:
			ToggleHomeEditHUD(true);
			break;
        case MenuState.MazeEdit:
            ToggleMazeEditHUD(true);
            break;
        case MenuState.YardEdit:
            ToggleYardEditHUD(true);
            break;
		case MenuState.NPCShop:
			ToggleNPCShopHUD(true, null);
			break;
		case MenuState.FriendList:
			ToggleFriendsListHUD(true);
			break;
		case MenuState.RPTracker:
			ToggleRPTrackerHUD(true);
			break;
		case MenuState.Task:
			ToggleTaskHUD(true, null);
			break;	
		case MenuState.WorldShop:
			ToggleWorldShopHUD(true, null);
			break;
        case MenuState.RewardSequence:
            ShowRewardSequenceHUD();
            break;
		case MenuState.Journal:
			ToggleJournalHUD(true);
			break;
		case MenuState.TutorialArrow:
			ToggleTutorialArrow(true);
            break;
        case MenuState.Microgame:
            ToggleMicrogameHUD(true);
            break;
		case MenuState.TaskDescription:
			ToggleTaskDescriptionHUD(true);
			break;
		case MenuState.TaskDeclined:
			ToggleTaskDeclinedHUD(true);
			break;
        case MenuState.Minigame:
            // Mission icons stay hidden when a minigame is re-entered this way.
            ToggleMiniGameHUD(true, false);
            break;
		case MenuState.Options:
			ToggleOptions(true);
			break;
		case MenuState.Logout:
			ToggleLogout(true);
			break;
		case MenuState.Subscribe:
			ToggleSubscribeHUD(true);
			break;
		case MenuState.GameSettings:
			ToggleGameSettings(true);
			break;
		case MenuState.HelpGuide:
			ToggleTutorialPanelHUD(true);
			break;
        case MenuState.OutsideLink:  
            ToggleOutsideLinkConfirmation(true);       
			break;
		case MenuState.ExitMessage:
			ToggleExitMessage(true);
			break;
		case MenuState.Fishing:
			ToggleFishing(true);
			break;
		case MenuState.FishingReward:
			ToggleFishingReward(true);
			break;
		case MenuState.HomeShop:
			ToggleHomeShop(true);
			break;
		case MenuState.MultiPlayer:
			ToggleMultiPlayerHUD(true);
			break;
		case MenuState.AquariumEdit:
			ToggleAquariumEditHUD(true);
			break;
		case MenuState.WheelGame:
			ToggleWheelGameHUD(true);
			break;
		case MenuState.UseConsumables:
			ToggleUseConsumables(true);
			break;
		case MenuState.CancelConsumables:
			ToggleCancelConsumables(true);
			break;
		case MenuState.Trading:
			ToggleTrading(true);
			break;
		case MenuState.SteamStore:
			ToggleSteamStore(true);
			break;
        case MenuState.LoadingScreen:
            // Re-entering the loading screen clears the menus above Task first, as on a fresh
            // show.
            ShowLoadingScreenHUD();
            break;
            
        default:
            // let it be MainHUD
            break;
        }
    }

	/// <summary>
	/// Toggle HUD for Front Frame Class.
	/// </summary>
	/// <param name="visible"></param>
	private void CheckFrontFrame(MenuState menuState)
	{
		// Moves the layout of HelpGuide, MessageCenter or Subscribe to index 0 of the front frame
		// list; other states have no layout and return early.
		string layout = string.Empty;
		switch(menuState)
		{
		case MenuState.HelpGuide:
			layout = "root uiwidget HelpGuide_Layout";
			break;
		case MenuState.MessageCenter:
			layout = "root uiwidget MessageCenter_Layout";
			break;
		case MenuState.Subscribe:
			layout = "root uiwidget Free_Play_Layout";
			break;
		}
		
		if(layout == string.Empty) return;
		
		// The cast yields null for a widget that is not a UIFrame, and then nothing is inserted.
		UIFrame tutorialHUD = UIManager.Instance.root.FindWidget(layout) as UIFrame;
		if(tutorialHUD != null)
		{
			UIManager.Instance.InsertFrontFrameAt(tutorialHUD, 0);			
		}		
	}

	/// <summary>
	/// Toggle HUD for Front Frame Class.
	/// </summary>
	/// <param name="visible"></param>
	private void RemoveFrontFrame( MenuState menuState )
	{
		// Inverse of CheckFrontFrame for the same three states, called by PopMenuStack only when
		// the state was on top.
		string layout = string.Empty;
		switch(menuState)
		{
		case MenuState.HelpGuide:
			layout = "root uiwidget HelpGuide_Layout";
			break;
		case MenuState.MessageCenter:
			layout = "root uiwidget MessageCenter_Layout";
			break;
		case MenuState.Subscribe:
			layout = "root uiwidget Free_Play_Layout";
			break;
		}
		
		if(layout == string.Empty) return;
		
		UIFrame tutorialHUD = UIManager.Instance.root.FindWidget(layout) as UIFrame;
		if(tutorialHUD != null)
		{
			UIManager.Instance.RemoveFrontFrame(tutorialHUD);			
		}		
	}
	#endregion	
	
	#region UX3

	/// <summary>
	/// Pushes with no screen script; a script registered earlier under this state still gets
	/// OnOpen.
	/// </summary>
	private void PushMenuStack( MenuState menuState )
	{
        PushMenuStack( menuState, null );
	}

    /// <summary>
    /// Stops any async reward sequence for the listed states, ignores a state already on top, lets
    /// the current top react or close through PopIfNotTopMostMenu, tells the new top screen what is
    /// covering it, then pushes, sets the bit and opens the script.
    /// </summary>
    private void PushMenuStack(MenuState menuState, USMenuScreen menuScript)
    {
        if (menuState == MenuState.MessageCenter ||
            menuState == MenuState.WorldShop ||
            menuState == MenuState.NPCShop ||
            menuState == MenuState.LoadingScreen ||
            menuState == MenuState.TaskDescription ||
            menuState == MenuState.ZoneMap ||
            menuState == MenuState.MissionDetails ||
            menuState == MenuState.Subscribe ||
            menuState == MenuState.Options ||
            menuState == MenuState.HelpGuide ||
            menuState == MenuState.DressZing ||
            menuState == MenuState.Journal ||
            menuState == MenuState.YardEdit ||
            menuState == MenuState.HomeShop)
        {
            // Runs before the duplicate check, so pushing one of these states twice still stops
            // the sequence.
            RewardSequenceAsyncManager.Instance.StopSequence();
        }

		// A state already on top is not pushed a second time, so one pop removes it.
		if( mMenuStack.Count > 0 && mMenuStack.Peek() == menuState )
			return;
		
		// Before we add this menu to the stack, if there is an active menu beneath this one, 
		// inform it that its about to be buried.
		if( mMenuStack.Count > 0 )
		{
            // May pop the current top, which can re-enter the screen beneath through PopMenuStack,
            // so the top is read again afterwards.
            PopIfNotTopMostMenu(mMenuStack.Peek());
            if (mMenuStack.Count > 0)
            {
                MenuState topMenuState = mMenuStack.Peek();
                USMenuScreen curMenu = null;
                // A null or absent script is skipped; only a registered screen hears which state
                // is covering it.
                if (mMenuScreens.TryGetValue(topMenuState, out curMenu) && curMenu != null)
                {
                    curMenu.OnTopMenuChange(menuState);
                }
            }
		}
        CheckFrontFrame(menuState);
		mMenuStack.Push( menuState );
		CurrentVisibleMenus |= menuState;

        if (menuScript != null)
        {
            // Registered under the script's menuId, so the script decides which state it belongs
            // to; a later script with the same id replaces the earlier one.
            if (mMenuScreens.ContainsKey(menuScript.menuId))
            {
                mMenuScreens[menuScript.menuId] = menuScript;
            }
            else
            {
                mMenuScreens.Add(menuScript.menuId, menuScript);
            }
            // OnOpen is called after the push, so the script sees itself on top.
            menuScript.OnOpen();
        }
        else if (mMenuScreens.ContainsKey(menuState))
        {
            USMenuScreen script = mMenuScreens[menuState];
            if (script != null)
            {
                script.OnOpen();
            }
        }
	}

	/// <summary>
	/// Removes the nearest entry for the state, calls OnClose on its script, broadcasts the new
	/// current menu, then pops the next screen and re-enters it through ShowPreviousMenu. An empty
	/// stack brings the main HUD back instead.
	/// </summary>
	private void PopMenuStack( MenuState menuState )
	{		
		// The fast path: the state is on top, so its front frame is also removed.
		if( mMenuStack.Count > 0 && mMenuStack.Peek() == menuState)
		{
			// Out with the old...
			RemoveFrontFrame(mMenuStack.Peek());
			mMenuStack.Pop();
			CurrentVisibleMenus &= ~menuState;						
		}
		else
		{
			// Save which UI's we have to pop.			
			Stack<MenuState> popped = new Stack<MenuState>();
			
			// Lifts entries off until the state is found, then puts the lifted entries back in
			// their old order. If the state is not on the stack, every entry is restored and
			// nothing changes.
			while( mMenuStack.Count > 0 )
			{
				MenuState current = mMenuStack.Pop();
				if( current != menuState )
					popped.Push( current );
				else
				{
					// Only this entry's bit is cleared; the restored entries keep theirs.
					CurrentVisibleMenus &= ~current;
					break;
				}
			}
			
			while( popped.Count > 0 )
			{
				mMenuStack.Push( popped.Pop() );
			}
			
		}

        // Closes and forgets the script registered for this state, so the next push starts without
        // it unless a new script is passed.
        if (mMenuScreens.ContainsKey(menuState))
        {
            USMenuScreen script = mMenuScreens[menuState];
            if (script != null)
            {
                script.OnClose();
                mMenuScreens.Remove(menuState);
            }
        }

        // Listeners of "MenuUpdate" receive the top menu after removal, before the screen beneath
        // is re-entered.
        NotificationService<MenuState>.Notify("MenuUpdate", GetCurrentMenu());

		// Now show the previous menu.
		if( mMenuStack.Count > 0 )
		{
			// Show the UI that was blocked before.
			MenuState prevState = mMenuStack.Pop();
			// The bit is cleared before ShowPreviousMenu because its push sets the bit again.
			CurrentVisibleMenus &= ~prevState;
			// This also runs when a state below the top was removed, so the top screen is
			// re-entered even though it did not change.
			ShowPreviousMenu( prevState );
			
			// Handles a tutorial arrow left on top by the re-entry. With Task, TutorialArrow,
			// Journal from bottom to top, popping Journal re-enters TutorialArrow; the arrow is
			// then lifted, Task is re-entered, and the arrow is pushed back, leaving Task,
			// TutorialArrow.
			if( mMenuStack.Count > 0 )
			{
				// Test for the tutorial arrow in which case we need to re-push the state we popped.
				if( mMenuStack.Peek() == MenuState.TutorialArrow )
				{
					// Re-pop it & remove it from current visible.
					mMenuStack.Pop();
					// The arrow's bit is cleared with it and set again when it is pushed back.
					CurrentVisibleMenus &= ~MenuState.TutorialArrow;
					
					// Now process the next stack item.
					if( mMenuStack.Count > 0 )
					{
						// The state under the arrow is re-entered with the same pop and re-show
						// step.
						prevState = mMenuStack.Pop();
						CurrentVisibleMenus &= ~prevState;
						ShowPreviousMenu( prevState );
					}
					else
						ToggleMainHUD( true );					

					// Now add back to the tutorial menu back on the stack.
					mMenuStack.Push(MenuState.TutorialArrow);
					// The arrow ends on top again, so it keeps pointing over whichever screen was
					// re-entered.
					CurrentVisibleMenus |= MenuState.TutorialArrow;
				}
			}
		}
		else
		{
			// Must be on main HUD.
			ToggleMainHUD( true );
		}
	}
	
	/// <summary>
	/// Removes all UI's above the specified menu in the stack, leaving the
	/// specified UI on top of the stack.
	/// </summary>
	/// <param name="lastStateToPop"></param>
	private void PopUntil( MenuState lastStateToPop )
	{
		// Closes screens above the given state until it is on top; if the state is absent the
		// whole stack is emptied. The FriendList, ZoneMap, Journal, MessageCenter, MissionDetails
		// and Emotes-with-layout cases do not pop here, so the loop moves on only once that
		// screen's own close removes its entry.
		while( mMenuStack.Count > 0 )
		{
			if( mMenuStack.Peek() == lastStateToPop )
				return;

            switch (mMenuStack.Peek())
            {
                case MenuState.FriendList:
                    {
                        UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Layout");
                        if (widget != null)
                        {
                            USFriendListPanelManager script = widget.GetScript<USFriendListPanelManager>();
                            if (script != null && script.PanelVisibility == true)
                            {
                                // Hides the friends panel only if it is showing; the panel's own
                                // close handles the stack entry.
                                script.PanelVisibility = false;
                            }
                        }
                    }
                    break;

                case MenuState.ZoneMap:
                    ZoneMap.Instance.CloseMap();
                    break;

                case MenuState.Journal:
                    JournalManager.Instance.Close();
                    break;

                case MenuState.MessageCenter:
                    MessageCenterGUI.Instance.Close();
                    break;

                case MenuState.GameSettings:
                    UIWidget settingsLayout = UIManager.Instance.root.FindWidget("root uiwidget Settings_Layout");
                    if (settingsLayout != null)
                    {
                        settingsLayout.DestroySelf();
                    }
                    // Settings and Options are popped explicitly after their layouts are
                    // destroyed.
                    PopMenuStack(mMenuStack.Peek());
                    break;

                case MenuState.Options:
                    {
                        UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Options_Layout");
                        if (widget != null)
                        {
                            widget.DestroySelf();
                        }
                        PopMenuStack(mMenuStack.Peek());
                    }

                    break;


                case MenuState.MissionDetails:
                    MissionController.Instance.HideMission();
                    RemoveMobQuestDetails(); 
                    break;

                case MenuState.Emotes:
                    {
                        UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Emote_Layout");
                        if (widget != null)
                        {
                            widget.DestroySelf();
                        }
                        else
                        {
                            // Without the emote layout there is nothing to close, so the state is
                            // popped directly.
                            PopMenuStack(MenuState.Emotes);
                        }
                    }
                    break;

                default:
                    // Any other screen is simply popped, which may re-enter the screen beneath
                    // before the loop looks at it.
                    PopMenuStack(mMenuStack.Peek());
                    break;
            }
		}
	}
	
	/// <summary>
	/// Some UI's have priority over others. For example, when the emotes dialog is visible
	/// and the users clicks on a friend's Portrait, we should auto close emotes.
	/// </summary>
	/// <param name="topMostMenu"></param>
	private void PopIfNotTopMostMenu( MenuState topMostMenu )
	{
		// Runs on the current top just before another screen is pushed over it. Some screens close
		// (MessageCenter, Options, ReportPlayer, an open RPTracker panel), some only hide a widget
		// (FriendList, Emotes, TutorialArrow), and the rest stay beneath unchanged.
		switch( topMostMenu )
		{
		case MenuState.FriendList:
			{	
				UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Layout");
				if( widget != null )
				{	
					USFriendListPanelManager script = widget.GetScript<USFriendListPanelManager>();
					if( script != null && script.PanelVisibility == true )
					{
						script.PanelVisibility = false;
					}
				}
			}
			break;
		case MenuState.RPTracker:
			// Only a visible relationship panel is closed; its portrait is restored and the
			// tracker state popped before the panel is destroyed.
			if( USRelationshipPanel.Instance != null && USRelationshipPanel.Instance.PanelVisible )
			{
				USUserTogglePortrait.RestorePortrait();
				ToggleRPTrackerHUD(false);
				USRelationshipPanel.Instance.Destroy();
			}
			break;
                
        case MenuState.MessageCenter:
            PopMenuStack(topMostMenu);
            break;
            
		case MenuState.Emotes:
			UIWidget emoteWidget = UIManager.Instance.root.FindWidget("root uiwidget Emote_Layout");
			if( emoteWidget != null )
			{
				emoteWidget.DestroySelf();
				UIManager.Instance.LateUpdate();
			}
			break;
			
		case MenuState.LoadingScreen:
			// The loading screen is left untouched under whatever opens over it.
			break;

        case MenuState.TutorialArrow:
            // The arrow widget is hidden but its state stays on the stack for PopMenuStack to
            // restore later.
            SetTutorialArrowVisibility(false);
            break;
		

		case MenuState.ReportPlayer:
			// The state is popped before the report layout is destroyed.
			ToggleReportPlayerHUD(false);
			UIWidget reportWidget = UIManager.Instance.root.FindWidget("root uiwidget Report_Layout");
			if( reportWidget != null )
			{
				reportWidget.DestroySelf();
			}
			break;
        case MenuState.Options:
            PopMenuStack(topMostMenu);
            UIWidget options = UIManager.Instance.root.FindWidget("root uiwidget Options_Layout");
            if (options != null)
            {
                options.DestroySelf();
            }
            break;

        case MenuState.TaskDescription:
            // The description is moved away only when a task, minigame or microgame screen is
            // open.
            if (IsMenuVisible(MenuState.Task | MenuState.Minigame | MenuState.Microgame))
            {
                /* slide the task description offscreen */
                SlideTaskDescriptionOffscreen();
            }
            break;
		}
	}
	#endregion
	
	#region property setters
	
	/// <summary>
	/// With the portrait showing, registers a one-time handler so the minimap hides after the
	/// portrait's "PortraitTweenEnd" event; without it, the minimap hides at once.
	/// </summary>
	public void HidePortraitAndMiniMap()
	{
        if (WindowManager.Instance.PortraitVisible)
        {
            mTweenEndEvent = new EventDelegate();
            mTweenEndEvent.eventName = "PortraitTweenEnd";
            mTweenEndEvent.callback = HideMiniMapComplete;
            EventReceiver.RegisterEvent(mTweenEndEvent);

            USUserTogglePortrait.HidePortrait();
        }
        else
        {
            USUserToggleMinimap.HideMiniMap();
        }
	}

	

	
	/// <summary>
	/// Unregisters itself before hiding the minimap, so the event triggers it only once.
	/// </summary>
	void HideMiniMapComplete( object pParam )
	{
        EventReceiver.UnregisterEvent(mTweenEndEvent);
        mTweenEndEvent = null;
        USUserToggleMinimap.HideMiniMap();
	}
	/// <summary>
	/// Show or hide the builder mode panel
	/// </summary>
	/// <param name="visible"></param>
    private void SetBuildModePanelVisibility(bool visible)
    {
        if (BuilderOptions.Instance != null)
        {
            if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play)
            {
                return;
            }
        }

        UIWidget cameraNav = UIManager.Instance.root.FindWidget("Camera Nav");
        if (cameraNav != null)
        {
            // The builder-mode script is enabled and disabled together with the widget it sits on.
            USShowOnBuilderModes script = cameraNav.GetScript<USShowOnBuilderModes>();
            if (script != null)
            {
                script.enabled = visible;
            }

            cameraNav.visible = visible;
        }

        UIWidget itemModes = UIManager.Instance.root.FindWidget("ItemModes");
        if (itemModes != null)
        {
            itemModes.visible = visible;
        }

        UIWidget rotateCamera = UIManager.Instance.root.FindWidget("Rotate Camera");
        if (rotateCamera != null)
        {
            rotateCamera.visible = visible;
        }

        UIWidget zoomWidget = UIManager.Instance.root.FindWidget("Zooms");
        if (zoomWidget != null)
        {
            zoomWidget.visible = visible;
        }

        UIWidget upgradeWidget = UIManager.Instance.root.FindWidget("root uiwidget Upgrading");
        if (upgradeWidget != null)
        {
            upgradeWidget.visible = visible;
        }

        if (BuilderUpgradeHouse.Instance != null && BuilderUpgradeHouse.Instance.upgradeCamera != null)
        {
            // Only when the house-upgrade object and its camera both exist.
            BuilderUpgradeHouse.Instance.upgradeCamera.active = visible;
        }

    }

    /// <summary>
    /// Used by ToggleNotifications to hide the aquarium editor layout behind a notification and
    /// show it again afterwards.
    /// </summary>
    private void SetAquariumEditorVisibility(bool visible)
    {
        UIWidget aquariumEditorWidget = UIManager.Instance.root.FindWidget("root uiwidget Aquarium_Layout");
        if (aquariumEditorWidget != null)
        {
            aquariumEditorWidget.visible = visible;
        }
    }

    /// <summary>
    /// Toggle visibility on Journal layouts.
    /// It also toggle the required visibility for other needed layouts.
    /// </summary>
    /// <param name="visible"></param>
    public void SetJournalVisibility(bool visible)
    {
        // Sets the journal layout and the journal cards layout together; either may be absent.
        UIWidget journalWidget = UIManager.Instance.root.FindWidget("root uiwidget Journal_Layout");
        if (journalWidget != null)
        {
            journalWidget.visible = visible;
        }

        UIWidget journalCardWidget = UIManager.Instance.root.FindWidget("root uiwidget Journal_Cards_Layout");
        if (journalCardWidget != null)
        {
            journalCardWidget.visible = visible;
        }
    }

    /// <summary>
    /// Show or hide the dron area of the multiplayer questt
    /// </summary>
    /// <param name="visible"></param>
    public void SetDroneVisibility(bool visible)
    {
        // Looks up the "DoneArea" child of the CosmicCrystals layout, which DisplayMultiplayerHUD
        // also toggles as a whole.
        UIWidget multiplayerQuestWidget = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
        if (multiplayerQuestWidget != null)
        {
            multiplayerQuestWidget.FindWidget("DoneArea").visible = visible;
        }

    }

    /// <summary>
    /// Activate the hints in the team play quest
    /// </summary>
    /// <param name="message"></param>
    public void SendDroneMessage(string message)
    {
        // Shows the drone area before writing the text, so the message appears with it.
        SetDroneVisibility(true);
        UIWidget multiplayerQuestWidget = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
        if (multiplayerQuestWidget != null)
        {
            (multiplayerQuestWidget.FindWidget("Drone Text") as UITextArea).text = message;
        }
    }

    /// <summary>
    /// Show or hide the gameobject that containgt the text hints 
    /// </summary>
    /// <param name="visible"></param>
    public void SetDroneTextAreaVisible(bool visible)
    {
        // Sets the "DroneText" child inside the same CosmicCrystals layout.
        UIWidget multiplayerQuestWidget = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
        if (multiplayerQuestWidget != null)
        {
            multiplayerQuestWidget.FindWidget("DroneText").visible = visible;
        }
    }

    /// <summary>
    /// Show or Hide the Crystal Area of the Team Play Quest
    /// </summary>
    /// <param name="visible"></param>
    public void SetCrystalVisibility(bool visible)
    {
        // Sets the crystal area as a whole; SetCrystalNumberActive sets its individual slots.
        UIWidget multiplayerQuestWidget = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
        if (multiplayerQuestWidget != null)
        {
            multiplayerQuestWidget.FindWidget("CrystalsArea").visible = visible;
        }

    }


    /// <summary>
    /// When the player has one crystal show one --> returns the gem '1' shines while others are turning to off
    /// </summary>
    /// <param name="numberOfCrystals"></param>
    public void SetCrystalNumberActive(int numberOfCrystals)
    {

        // Lights slots 1 to the given count and turns the rest of the five off. For example 2
        // shows CrystalOn 1 and 2 and CrystalOff 3, 4 and 5; 0 turns all five off.
        UIWidget multiplayerQuestWidget = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
        if (multiplayerQuestWidget != null)
        {
            UIWidget crystalsArea = multiplayerQuestWidget.FindWidget("CrystalsArea");
            if (crystalsArea != null)
            {

                // Each slot has an On and an Off widget, and exactly one of the pair is left
                // visible.
                for (int i = 1; i <= numberOfCrystals; ++i)
                {
                    crystalsArea.FindWidget("CrystalOn " + i).visible = true;
                    crystalsArea.FindWidget("CrystalOff " + i).visible = false;
                }

                for (int i = numberOfCrystals + 1; i <= 5; ++i)
                {
                    crystalsArea.FindWidget("CrystalOff " + i).visible = true;
                    crystalsArea.FindWidget("CrystalOn " + i).visible = false;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same layout name as SetTeamPlayVisibility.
    /// </summary>
    public void SetMultiPlayerQuestVisibility(bool visible)
    {
        UIWidget multiplayerQuestWidget = UIManager.Instance.root.FindWidget(MultiplayerQuestController.layoutName);
        if (multiplayerQuestWidget != null)
        {
            multiplayerQuestWidget.visible = visible;
        }
    }
	
	#endregion

    /// <summary>
    /// Only the portrait is restored; the minimap is left as it is.
    /// </summary>
    public void RestorePortraitAndMiniMap()
    {
        USUserTogglePortrait.RestorePortrait();
    }

    /// <summary>
    /// Event-handler counterpart of HideMiniMapComplete: unregisters the tween handler, then
    /// restores the portrait.
    /// </summary>
    public void RestoreMiniMapComplete(object param)
    {
        EventReceiver.UnregisterEvent(mTweenEndEvent);
        mTweenEndEvent = null;
        USUserTogglePortrait.RestorePortrait();
    }

    #region loadingScreen

    /// <summary>
    /// Closes screens from the top down and stops at Task, so Task and anything below it survive.
    /// Each PopMenuStack re-enters the screen beneath, which the next pass then closes in turn.
    /// </summary>
    private void MenuStackPopAll()
	{
		// back buttons don't clear all the UI 
		// we need a specific method to clear the UI
		// placing it in this class gives access to all state classes
		while ( mMenuStack.Count > 0)
		{
			MenuState current = mMenuStack.Peek();
			// Task acts as a floor: a loading screen is placed above it rather than replacing it.
			if (current == MenuState.Task) break;
								
			switch( current )
			{				
				case MenuState.ZoneMap:
					// These close calls do not pop here; the loop moves on once the closed screen
					// removes its own stack entry.
					ZoneMap.Instance.CloseMap();
					break;

                case MenuState.Journal:
                    JournalManager.Instance.Close();
                    break;

                case MenuState.MessageCenter:
                    MessageCenterGUI.Instance.Close();
                    break;

                case MenuState.GameSettings:
                    UIWidget settingsLayout = UIManager.Instance.root.FindWidget("root uiwidget Settings_Layout");
                    if (settingsLayout != null)
                    {
                        settingsLayout.DestroySelf();
                    }
                    PopMenuStack(mMenuStack.Peek());
                    break;

                case MenuState.Options:
                    UIWidget optionsLayout = UIManager.Instance.root.FindWidget("root uiwidget Options_Layout");
                    if (optionsLayout != null)
                    {
                        optionsLayout.DestroySelf();
                    }
                    PopMenuStack(mMenuStack.Peek());
                    break;
				case MenuState.MissionDetails:
					MissionController.Instance.HideMission();
					RemoveMobQuestDetails(); 
					break;
                case MenuState.ExitMessage:
                    UIWidget exitMessageLayout = UIManager.Instance.root.FindWidget("root uiwidget ExitMessage_Layout");
                    if (exitMessageLayout != null)
                    {
                        exitMessageLayout.DestroySelf();
                    }
                    PopMenuStack(mMenuStack.Peek());
                    break;	
				// Any other screen is popped without extra widget work.
				default:
					PopMenuStack(mMenuStack.Peek());
					break;						
			}
		}
	}
	#endregion

    #region   Minimize Button
	/// <summary>
	/// Changes the bottom right dock hide toggle.
	/// </summary>
	/// <param name='hide'>
	/// Hide.
	/// </param>
    private void ChangeDock(bool hide)
	{
        // The short overload also hides the min tab when the dock is shown.
        ChangeDock(hide, true);
    }

    /// <summary>
    /// Hide true shows the left, min and top-left dock caps and hides the round cap; hide false
    /// does the reverse. The chat, message center button and subscribe button follow the hide flag,
    /// and the new-message marker also needs a pending notification.
    /// </summary>
    private void ChangeDock(bool hide, bool hideMinButton)
    {
        if (UIManager.Instance != null && UIManager.Instance.root != null)
        {
            UIWidget dock = UIManager.Instance.root.FindWidget("Dock");
            if (dock != null)
            {
                UISubPicture roundTab = dock.FindWidget("DocCapLeftRound") as UISubPicture;
                UISubPicture leftTab = dock.FindWidget("DockCapLeft") as UISubPicture;
                UISubPicture minTab = dock.FindWidget("TabMin") as UISubPicture;
                UISubPicture topLeftTab = dock.FindWidget("DockTL") as UISubPicture;

                if (!hide)
                {
                    if (roundTab != null) roundTab.visible = true;
                    if (leftTab != null) leftTab.visible = false;
                    // With hideMinButton false the min tab keeps whatever visibility it already
                    // had.
                    if (minTab != null && hideMinButton) minTab.visible = false;
                    if (topLeftTab != null) topLeftTab.visible = false;
                }
                else
                {
                    if (roundTab != null) roundTab.visible = false;
                    if (leftTab != null) leftTab.visible = true;
                    if (minTab != null) minTab.visible = true;
                    if (topLeftTab != null) topLeftTab.visible = true;
                }

                UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");

                UIWidget chat = hudLayout.FindWidget("ChatSystem");
                if (chat != null)
                {
                    chat.visible = hide;
                }

                UIWidget messageCenterBtn = hudLayout.FindWidget("NotificationBtn");
                if (messageCenterBtn != null)
                {
                    messageCenterBtn.visible = hide;
                }

                UIWidget messageCenterNotify = hudLayout.FindWidget("Notification");
                if (messageCenterNotify != null)
                {
                    messageCenterNotify.visible = (hide && MessageCenterManager.Instance.newNotification);
                }

                UIWidget subscribeBtn = hudLayout.FindWidget("Subscribe BTN");
                if(subscribeBtn != null)
                {
                    subscribeBtn.visible = hide;
                }
            }
        }
	}

	/// <summary>
	/// Shows the dock.
	/// </summary>
	/// <param name='visible'>
	/// Visible.
	/// </param>
	private void ShowDock(bool visible)
	{
		// Unlike ChangeDock, this sets the whole Dock widget.
		if(UIManager.Instance != null && UIManager.Instance.root != null)
		{
			UIWidget dock = UIManager.Instance.root.FindWidget("Dock");
			if(dock != null)
			{
				dock.visible = visible;
			}
		}
	}
    #endregion
    #region NPCStore

    /// <summary>
    /// Reopens whichever store controller is set, preferring the NPC store manager's over the home
    /// shop's; modal dialogs call this after their pop to match CloseNPCStore before their push.
    /// </summary>
    private void OpenNPCStore()
    {
        if (USNPCStoreManager.Instance.NPCController != null)
        {
            USNPCStoreManager.Instance.NPCController.OpenNPCStore(true);
        }
        else if (HomeShopManager.Instance.npcController != null)
        {
            HomeShopManager.Instance.npcController.OpenNPCStore(true);
        }
    }


    /// <summary>
    /// Closes at most one store: the NPC store if open, otherwise the home shop if open.
    /// </summary>
    private void CloseNPCStore()
    {
        if (USNPCStoreManager.Instance.NPCStoreOpen == true)
        {
            USNPCStoreManager.Instance.Close(true);
        }
        else if (HomeShopManager.Instance.homeShopOpen == true)
        {
            HomeShopManager.Instance.CloseUI(true);
        }
    }
    #endregion
    #region MultiPlayerHUD

    /// <summary>
    /// Toggles UI for multiplayer
    /// </summary>
    /// <param name="visible"></param>
    private void DisplayMultiplayerHUD(bool visible)
    {
        // Sets the whole CosmicCrystals layout, which also holds the drone and crystal areas.
        UIWidget crystalCounter = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
        if (crystalCounter != null)
        {
            crystalCounter.visible = visible;
        }
    }


	private void RemoveMobQuestDetails()
	{
		// Only hides the mob quest layout; it is not destroyed and nothing is popped.
		UIWidget mobQuestWidget = UIManager.Instance.root.FindWidget("root uiwidget MobQuest_Layout");
		if (mobQuestWidget != null)
		{
			mobQuestWidget.visible = false;
		}
	}
    #endregion

    #region Inventory

    /// <summary>
    /// True when the backpack widget is absent or hidden, so an open backpack reports the inventory
    /// as unavailable.
    /// </summary>
    public bool InventoryEnabled()
    {
        UIWidget backpackWidget = UIManager.Instance.root.FindWidget("BackPack");
        return backpackWidget == null || !backpackWidget.visible;
    }

    /// <summary>
    /// When the player's parent animation has its UI disabled, disables the UI again and returns
    /// true so callers skip restoring buttons; with no player, no parent or no such animation it
    /// returns false.
    /// </summary>
    public bool HandleInteraction()
    {
        if(PlayerController.Instance != null)
        {
            Transform parent = PlayerController.Instance.gameObject.transform.parent;
            if( parent != null )
            {
                LDAnimation anim = parent.gameObject.GetComponent<LDAnimation>();
                if(anim != null && anim.isDisabledUI)
                {
                    anim.DisableUI();
                    return true;
                }
            }
        }
        return false;
    }
	#endregion

    #region Disable Widgets
	
	/// <summary>
	/// Deactivate widgets of the UI For Tutorial 11
	/// </summary>
	/// <param name="disable"></param>
    public void DeactivateWidgets(bool disable)
    {
        if (null == UIManager.Instance)
            return;

        UIWidget playerButtons = UIManager.Instance.root.FindWidget("PlayerButtons");
        // Player buttons change only while the portrait is visible.
        if (playerButtons != null && WindowManager.Instance.PortraitVisible)
        {
			playerButtons.eventHandling = (uint)(disable ? UIWidget.EventHandling.None : UIWidget.EventHandling.Children);
        }

        UIWidget topRight = UIManager.Instance.root.FindWidget("TopRight");
        if (topRight != null)
        {
			topRight.eventHandling = (uint)(disable ? UIWidget.EventHandling.None : UIWidget.EventHandling.Children);
        }

        // The yard decorate filter is touched only in Yard home mode.
        if (BuilderOptions.Instance != null && BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Yard)
        {

            UIWidget yardFilter = UIManager.Instance.root.FindWidget("DecorateFilterYard");
            if (yardFilter != null)
            {
                yardFilter.eventHandling = (uint)(disable ? UIWidget.EventHandling.None : UIWidget.EventHandling.All);
            }
        }

        // Passes true as the second FindWidget argument, unlike the other lookups in this class.
        UITextArea homeName = (UITextArea)UIManager.Instance.root.FindWidget("HomeName", true);
        if (homeName != null)
        {
            // The name shows only when a yard owner id is set and it is not the local player, that
            // is, while visiting another player's yard.
            bool show = (ZoneManager.Instance.yardPlayerId != null && ClientManager.Instance.player.oid != ZoneManager.Instance.yardPlayerId);
            homeName.visible = show;
            if (show)
            {
				// Fills the [NAME] placeholder of the label's default text with the owner's cached
				// world name.
				homeName.text = homeName.defaultText.Replace("[NAME]", PlayerInfoCache.Instance.GetCachedDetails(ZoneManager.Instance.yardPlayerId).details.worldName);

            }
        }
		
		UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
		if( hudLayout != null )
		{			
            if (topRight != null)
            {
                topRight.eventHandling = (uint)(disable ? UIWidget.EventHandling.None : UIWidget.EventHandling.Children);
            }

			UIButton notificationBtn = hudLayout.FindWidget("NotificationBtn") as UIButton;
			notificationBtn.eventHandling = (uint)(disable ? UIWidget.EventHandling.None : UIWidget.EventHandling.All);
		}
        UIWidget relationshipWidget = UIManager.Instance.root.FindWidget("root uiwidget Relationships_Layout");
        if (relationshipWidget != null)
        {
            // relationship widget go up to 100 at this moment so we need to avoid using 'Grid Item x' because it could return null
            for (int i = 1; i < 100; i++)
            {
                UIWidget widget = relationshipWidget.FindWidget("Grid Item " + i);
                if (widget != null)
                {
                    UIButton btn = widget.FindWidget("GoBTN") as UIButton;
					btn.eventHandling = (uint)(disable ? UIWidget.EventHandling.None : UIWidget.EventHandling.All);
                    continue;
                }
                break;
            }
        }
    }
    #endregion
}
