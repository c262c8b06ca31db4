/*
 * Returns the builder to normal play when editing finishes. SetupBuilderMode drops any object
 * still being moved and cancels inventory drags. It then makes sure a room is selected, puts the
 * avatar on that room's spawn point in a maze, and makes the door unclickable. Next it checks
 * whether the player stands on an item moved during editing and schedules a respawn if so, then
 * clears every item's moved flag. EndBuilderMode removes the UI updater that setup installs.
 */
using UnityEngine;
using System;
public class BuilderPlayMode : BuilderState
{
	/// <summary>
	/// Background color that EndBuilderMode writes to the camera in a maze; nothing here changes it
	/// from clear.
	/// </summary>
	Color camBackColor=Color.clear;
	public BuilderPlayMode()
	{
        modeType=BuilderOptions.EditMode.Play;
	}
    public override void SetupBuilderMode()
	{
        if (BuilderMovableObject.Active != null)
		{   
            // Active is tested again after StopInteraction. Only a component still set there is
            // destroyed, at once rather than at frame end, and the reference cleared.
            BuilderMovableObject.Active.StopInteraction();
            if (BuilderMovableObject.Active != null)
			{
                UnityEngine.Object.DestroyImmediate(BuilderMovableObject.Active);
                BuilderMovableObject.Active = null;           
			}
		}

        // No more dragging stuff out of the backpack after the editor finishes.
        USInventoryDrag.CancelAllDrags();

        // If the builder selected maze piece is null or not a room, then set the starter room in it's place.
        if (BuilderOptions.selectedMazePiece == null || !ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.room, BuilderOptions.selectedMazePiece))
        {
            BuilderOptions.selectedMazePiece = BuilderOptions.starterRoom;
        }

        BuilderSelectedMazePiece selectedmazepiece = UnityEngine.Object.FindObjectOfType(typeof(BuilderSelectedMazePiece)) as BuilderSelectedMazePiece;

        if (selectedmazepiece != null)
        {
            UnityEngine.Object.Destroy(selectedmazepiece);
        }

        if( BuilderOptions.selectedMazePiece!=null && BuilderOptions.Instance.isInMaze)
		{
            // GetComponentsInChildren lists the piece itself first. The avatar goes to the first
            // transform tagged as a room spawn; if none matches, the avatar stays where it is.
            Transform[] roomTransforms = BuilderOptions.selectedMazePiece.GetComponentsInChildren<Transform>();

            foreach (Transform roomTransform in roomTransforms)
            {
                if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.roomSpawn, roomTransform.gameObject))
                {
                    AvatarManager.Instance.activeAvatarObject.transform.position = roomTransform.position;
                    break;
                }
            }
		}

        GameObject yard = GameObject.Find("MESH hous001");

        if (yard != null || BuilderOptions.Instance.isInMaze)
        {            
            EventReceiver.TriggerEvent("PetFilter: Click");
            UIWidget mHudWidget = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");

            if (mHudWidget != null)
            {
			    ((UIButton)mHudWidget.FindWidget("PetFilterBtn")).SetState(UIButton.State.Pressed, true);
            }
		}

        if (BuilderOptions.Instance.currentDoor != null)
        {
            BuilderOptions.Instance.currentDoor.GetComponent<Properties>().clickable = false;
        }

        // Without a player controller the rest is skipped: there is no respawn check, no UI
        // updater and no chat change, and the moved flags are left set.
        if (PlayerController.Instance == null) return;

        // The rays start 5 units above the player and run 20 units down, so they reach 15 units
        // below the player's position.
        RaycastHit[] raycastHits = Physics.RaycastAll(PlayerController.Instance.gameObject.transform.position + Vector3.up * 5f, Vector3.down, 20f); 

        bool playerWasMovedByDragging = false;
        foreach (RaycastHit hit in raycastHits)
        {
            GameObject targetObject = hit.collider.gameObject;
                        
            while ((targetObject.transform.parent != null) && (targetObject.GetComponent<PlaceableMazeItem>() == null && targetObject.GetComponent<PlaceableYardObject>() == null))
            {
                targetObject = targetObject.transform.parent.gameObject;
            }

            // The first non-rug placeable in hit order decides, and RaycastAll does not sort hits
            // by distance. A rug or plain ground lets the next hit be checked. If the deciding
            // item was moved while editing, the avatar is respawned after a delay.
            if ((targetObject.GetComponent<PlaceableMazeItem>() != null && !targetObject.GetComponent<PlaceableMazeItem>().parentObject.categories.Contains(ItemType.Rug)) ||
                (targetObject.GetComponent<PlaceableYardObject>() != null && !targetObject.GetComponent<PlaceableYardObject>().parentObject.categories.Contains(ItemType.Rug)))
            {
                if ((targetObject.GetComponent<PlaceableMazeItem>() != null && targetObject.GetComponent<PlaceableMazeItem>().moved) ||
                    (targetObject.GetComponent<PlaceableYardObject>() != null && targetObject.GetComponent<PlaceableYardObject>().moved))
                {
                    playerWasMovedByDragging = true;
                    SpawnLocationManager.Instance.DelayedSpawn(AvatarManager.Instance.activeAvatarObject);
                }
                break;
            }
            else
            {
                if (playerWasMovedByDragging)
                {
                    SpawnLocationManager.Instance.DelayedSpawn(AvatarManager.Instance.activeAvatarObject);
                }
            }                  
        }

        if (USHUDInterface.Instance.DecorateButton != null)
        {
            BuilderOptions.Instance.builderUpdateUI = new BuilderUpdateUI();
        }

        ChatManager.Instance.ShowChat(true);

        // The moved flags are cleared only after the respawn check above has read them, so the
        // next editing session starts with unmoved items.
        PlaceableMazeItem[] mazeItems =  UnityEngine.Object.FindObjectsOfType(typeof(PlaceableMazeItem)) as PlaceableMazeItem[] ;

        foreach (PlaceableMazeItem mazeitem in mazeItems)
        {
            mazeitem.moved = false;
        }

        PlaceableYardObject[] yardItems =  UnityEngine.Object.FindObjectsOfType(typeof(PlaceableYardObject)) as PlaceableYardObject[] ;

        foreach (PlaceableYardObject yarditem in yardItems)
        {
            yarditem.moved = false;
        }
	}

    public override void EndBuilderMode()
	{
        BuilderOptions.Instance.builderUpdateUI = null;

        if (BuilderOptions.Instance.isInMaze)
        {       
             CameraController.Instance.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
			CameraController.Instance.GetComponent<Camera>().backgroundColor = camBackColor;
        }
	}

 	public override void HandleMouseClick()
	{}

    public override void HandleMouseDrag( Vector2 pos,  Vector2 delta, bool dragging )
	{}

	public override void HandleMouseMove()
	{}
	

}
