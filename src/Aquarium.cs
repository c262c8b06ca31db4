/*
 * Zooms the camera onto a placed aquarium when it is clicked in play mode, and shows an aquarium
 * UI layout with a done button wired back to this behaviour. A click starts an asynchronous layout
 * load and pauses play. FinishedLoading builds the hidden frame and starts the zoom, and
 * DoneZoomCallback then shows it. HandleAquariumExit reverses the zoom. The static zoomed flag
 * allows one zoom at a time across all aquariums.
 */
using UnityEngine;

/// <summary> 
/// The prefab for this aquarium contains all the other items that go inside of this object. They are turned on and
/// off by visibility.
/// </summary>
public class Aquarium : ItemBehaviour
{
	public Aquarium(ItemBase item) : base (item)
	{
		// A null or empty attachedItems list leaves notStackableDisplay untouched.
		if(item.playerItem.attachedItems != null)
		{
			if(item.playerItem.attachedItems.Count > 0)
			{
				item.notStackableDisplay = true;
			}
		}
		
		categories.Add(ItemType.Aquarium);
	}
 
	/// <summary>
	/// Static and shared by every aquarium: set on click, cleared on a failed load or when the
	/// zoom-out finishes, and HandleMouseClick ignores clicks while it is true.
	/// </summary>
	public static bool zoomed = false;
	
	public const string aquariumClickEvent = "AquariumClickEvent";
	public const string aquariumExitEvent = "AquariumExitEvent";
	public const string aquariumRemoveEvent = "AquariumRemoveEvent";	
	private const float mFadeTime = 2.0f;
	
	private UIFrame mFrame;
	private USCloseAquarium mCloseScript;
	
	private ZoomCameraInHomeUpdater mZoomCamera;
	
	public override void OnAddedToScene (params object[] parameters)
	{
		// Every aquarium subscribes to the same event name, so HandleMouseClick must filter by
		// object name.
		NotificationService<LDItemBehaviour>.AddListener(aquariumClickEvent, HandleMouseClick);
		
		base.OnAddedToScene (parameters);
	}

	public override void OnItemDragInside (UIWidget widget)
	{
		base.OnItemDragInside (widget);
		NotificationService<LDItemBehaviour>.RemoveListener(aquariumClickEvent, HandleMouseClick);
	}

	private void HandleMouseClick(LDItemBehaviour script)
	{
		// With no placed object or a transition running, the handler unsubscribes itself, and
		// OnAddedToScene is what subscribes it again.
		if(placeableObject == null || TransitionManager.Instance.QueueActive("TransitionQueue"))
		{
			NotificationService<LDItemBehaviour>.RemoveListener(aquariumClickEvent, HandleMouseClick);
		}
		else if(placeableObject.name == script.gameObject.name && !zoomed)
		{
			// Clicks are ignored outside Play mode and while the dressing area is loading, but the
			// listener stays subscribed.
			if(BuilderOptions.Instance.editMode != BuilderOptions.EditMode.Play || USDressingArea.loading)
			{
				return;
			}

			//load UI i.e. "Fishing Line" complete with zoom out button
			if(DownloadManager.LoadAsset("UI/Layouts/Aquarium_Layout.txt", FinishedLoading, typeof(TreeNode), null, false, false))
			{
				HUDManager.Instance.ToggleAquariumEditHUD(true);
				PlayerController.IsUIPaused = true;
				
				MiniGameManager.Instance.PauseGame();
				zoomed = true;
				InventoryManager.Instance.activeMountable = playerItem.oid;
				//render inventory items transparent cept for fish
				LDScriptManager.Instance.SetItemBehaviourEditMode(placeableObject, true);
				InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, ItemFilterType.Decoration, false);
			}
			else
			{
				Debugger.LogError("Fishing Layout did not get loaded!");
			}	
		}
	}
	#region Aquarium UI

	private void DoneZoomCallback(object cameraName)
	{
		//turn on ui after zoom is done
		mFrame.visible = true;
		
		EventReceiver.TriggerEvent("HouseFilter: Click");
	}

	private void FinishedLoading(string path, object obj, object param)
	{
		TreeNode node = obj as TreeNode;
		if (node != null)
		{
			RewardSequenceAsyncManager.Instance.StopSequence();
			UIManager.Instance.SerializeFrom(node);
			// The frame is hidden here and shown by DoneZoomCallback once the zoom ends.
			mFrame = UIManager.Instance.root.FindWidget("root uiwidget Aquarium_Layout") as UIFrame;
			
			//hide the UI until the zoom is done
			mFrame.visible = false;
			
			//get zoom out script
			mCloseScript = (mFrame.FindWidget("GreenDoneBTN", true).GetScript<USCloseAquarium>());
			mCloseScript.aquarium = this;
		
			// destroy net button if not on dress zing
			if (MazeManager.Instance.playerId != ClientManager.Instance.player.oid || !BuilderOptions.Instance.editingIsActive)
			{
				UIWidget netButton = mFrame.FindWidget("NetBTN Object", true);
				netButton.DestroySelf();
			}
			// The zoom updater is kept so HandleAquariumExit can restore the original camera.
			mZoomCamera = new ZoomCameraInHomeUpdater(placeableObject);
			mZoomCamera.ActiveZoomCamera(mFadeTime, DoneZoomCallback);
		}
		else
		{
			// Undoes the pause, flag, inventory and edit-mode changes made in HandleMouseClick.
			zoomed = false;
			InventoryManager.Instance.activeMountable = null;	
			HUDManager.Instance.ToggleAquariumEditHUD(false);
			LDScriptManager.Instance.SetItemBehaviourEditMode(placeableObject, false);
			
			PlayerController.isPaused = false;
			PlayerController.IsUIPaused = false;
			MiniGameManager.Instance.UnpauseGame();
			Debugger.LogError("Fishing Layout has a null tree node!");
		}
	}
	#endregion

	private void DoneZoomOutCallback(object cameraName)
	{
		zoomed = false;
	}
	
	public void HandleAquariumExit()
	{
		if(placeableObject != null)
		{		
			// zoomed stays true through the fade-out, so new clicks are blocked until
			// DoneZoomOutCallback runs.
			mZoomCamera.RestoreOriginalCamera(mFadeTime, DoneZoomOutCallback);	
			InventoryManager.Instance.activeMountable = null;
		}
	}
}
