/*
 * Chooses the name of the cursor icon to show for whatever the mouse is over. GetFace is the entry
 * point and is called without arguments on the shared Instance. It checks the portrait frame
 * first, then the UI widget under the mouse, then the scene object under the mouse, which it runs
 * through an ordered chain of tests where the first match wins. Each match gives an over face and
 * a click face, and GetFace returns the click face while the left button is held. It also records
 * the chosen pair in mCurrentOverFace and mCurrentClickFace, and an empty result means no special
 * face.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

class CursorManager
{
    /// <summary>
    /// The single shared instance, created along with the class's static fields; GetFace keeps its
    /// widget cache and face pair on it between calls.
    /// </summary>
    private static CursorManager mInstance = new CursorManager();
    public static CursorManager Instance { get { return mInstance; } }

    /// <summary>
    /// The default pair is used for the portrait frame, microgame-inactive objects and plain
    /// clickable objects; the click face is also what mCurrentClickFace is reset to when nothing
    /// matches.
    /// </summary>
    public static string defaultOverFace = "Icon Cursor";
    public static string defaultClickFace = "Icon CursorClick";

    /// <summary>
    /// These hold the same strings as the interactive pair, and they match the names GetFace builds
    /// from a "Press" stem ("Icon " + "Press" + "Over" / "Click").
    /// </summary>
    public static string buttonOverFace = "Icon PressOver";
    public static string buttonClickFace = "Icon PressClick";
    public static string openOverFace = "Icon OpenOver";
    public static string openClickFace = "Icon OpenClick";

    /// <summary>
    /// Disabled faces are assigned to both the over and click slots, so the icon does not change
    /// when the button is pressed.
    /// </summary>
    public static string openDisabledFace = "Icon OpenDisabled";

    public static string grabOverFace = "Icon GrabOver";
    public static string grabClickFace = "Icon GrabClick";

    public static string grabDisabledFace = "Icon GrabDisabled";

    public static string moveOverFace = "Icon CursorMoveOver";
    public static string moveClickFace = "Icon CursorMoveClick";

    public static string rotateOverFace = "Icon CursorRotateOver";
    public static string rotateClickFace = "Icon CursorRotateClick";

    public static string pickupOverFace = "Icon CursorPickUpOver";
    public static string pickupClickFace = "Icon CursorPickupClick";

    public static string upgradeOverFace = "Icon UpgradeOver";
    public static string upgradeClickFace = "Icon UpgradeClick";

    public static string interactiveOverFace = "Icon PressOver";
    public static string interactiveClickFace = "Icon PressClick";

    public static string sellOverFace = "Icon CursorSellOver";
    public static string sellFace     = "Icon CursorSell";

    public static string fishOverFace = "Icon BobberClick";
    public static string fishClickFace = "Icon BobberPress";
    public static string fishDisabledFace = "Icon BobberDisabled";

    public static string aquariumOverFace = "Icon NetOver";
    public static string aquariumClickFace = "Icon NetPress";

    /// <summary>
    /// The last face pair chosen. In the movable branch, if no movement mode matches, GetFace
    /// returns these values unchanged from the previous call.
    /// </summary>
    private string mCurrentOverFace = string.Empty;
    private string mCurrentClickFace = defaultClickFace;


    /// <summary>
    /// This caches the widget under the mouse and the parent it had when it became current. The
    /// parent is refreshed only when the widget changes, so GetFace can tell whether the widget has
    /// moved to another parent since then.
    /// </summary>
    private UIWidget mCurrentWidget;
    private UIWidget mCurrentWidgetParent;

    /// <summary>
    /// If a USEventListener is attached, its answer is final, even when a USEvent is also present.
    /// Otherwise a USEvent decides, and with neither script only a USSimonCenterBtn makes the
    /// widget clickable.
    /// </summary>
    bool IsWidgetClickable(UIWidget widget)
    {
        if (widget == null)
        {
            return false;
        }

        USEventListener listener = widget.GetScript<USEventListener>();
        if (listener != null)
        {
            return listener.onMouseButton != null || listener.onMouseClick != null;
        }

        USEvent usEvent = widget.GetScript<USEvent>();
        if (usEvent != null)
        {
            return usEvent.OnMouseClickEvent != null || usEvent.OnMouseDownEvent != null;
        }
        return widget.GetScript<USSimonCenterBtn>() != null;
    }

    bool IsDoor(GameObject obj)
    {
        if (HasDoorScript(obj) == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only a TaskActionItem's flag can mark an object inactive; objects without one are never
    /// treated as inactive.
    /// </summary>
    bool InactiveDuringMicroGame(GameObject obj)
    {
        TaskActionItem taskItem = obj.GetComponent<TaskActionItem>();
        if (!taskItem)
        {
            return false;
        }

        return taskItem.inactiveDuringMicrogame;
    }

    /// <summary>
    /// Any one of three components marks a door: a movable builder item typed as Door, an
    /// identifier of type defaultDoor, or a LoadMazeScene loader.
    /// </summary>
    bool HasDoorScript(GameObject obj)
    {
        BuilderMovableObject movable = obj.GetComponent<BuilderMovableObject>();
        if (movable && movable.itemTypes.Contains(ItemType.Door))
        {
            return true;
        }

        ObjectIdentifier oi = obj.GetComponent<ObjectIdentifier>();
        if (oi && oi.objectType == ObjectIdentifier.ObjectType.defaultDoor)
        {
            return true;
        }

        LoadMazeScene mz = obj.GetComponent<LoadMazeScene>();
        if (mz)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only objects with a LoadMazeScene count, and never while a tutorial arrow exists.
    /// distanceToPlayer acts as the maximum range: with a range of 5 and the avatar 4 units away,
    /// the door is close enough. For Maze-scene doors the camera must also look along the door's
    /// local left axis (positive dot product); other scenes skip that check.
    /// </summary>
    bool IsCloseToDoor(GameObject obj)
    {
        LoadMazeScene mz = obj.GetComponent<LoadMazeScene>();
        if (mz != null && TutorialBase.arrow == null)
        {
            bool closeEnough = mz.distanceToPlayer >= Vector3.Distance(mz.gameObject.transform.position, AvatarManager.Instance.activeAvatarObject.transform.position);
            bool orientationOk = mz.scene != LoadMazeScene.SceneName.Maze || (Vector3.Dot(CameraController.Instance.GetComponent<Camera>().transform.forward, obj.transform.rotation * Vector3.left) > 0);
            
            if (closeEnough && orientationOk)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a face stem, or empty to let GetFace carry on. A collectable backed by an NPC gets
    /// "Press". A reward-sequence object returns empty before the simple-trigger check, so it never
    /// gets "Grab" here.
    /// </summary>
    string IsGather(GameObject obj)
    {
        TaskCollectableItem taskNpcPickupItem = obj.GetComponent<TaskCollectableItem>();
        if (taskNpcPickupItem != null && taskNpcPickupItem.underLyingNPC != null)
        {
                return "Press";
        }

        if (HasCoinScript(obj))
        {
            return string.Empty;
        }

        if (HasClickableSimpleTrigger(obj))
        {
            return "Grab";
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns a face stem ("Press") or empty, and null only for a null object. The first matching
    /// component decides, so the order of the checks below sets priority.
    /// </summary>
    string IsClickable(GameObject obj)
    {
        if (obj == null)
        {
            return null;
        }
        var category = obj.GetComponent<CategoryDataInfo>();
        if (category)
        {
            return "Press";
        }

        TriggerNPCAction objTriggerNpc = obj.GetComponent<TriggerNPCAction>();
        if (objTriggerNpc != null && objTriggerNpc.script != null)
        {
            // The distance is measured from the player to the trigger's script object, not to this
            // object, and a distance equal to approachDistance still counts.
            float distanceToPlayer = Vector3.Distance(PlayerController.Instance.position, objTriggerNpc.script.gameObject.transform.position);
            return distanceToPlayer <= objTriggerNpc.script.approachDistance ? "Press" : string.Empty;
        }

        RadialMenuPosition radial = obj.GetComponent<RadialMenuPosition>();
        if (radial)
        {
            return "Press";
        }

        NPCController npcController = obj.GetComponent<NPCController>();
        if (npcController != null)
        {
            float distanceToPlayer = Vector3.Distance(PlayerController.Instance.position, npcController.gameObject.transform.position);               
                // A locked NPC never gets the press face, however close the player is.
                return !npcController.locked && distanceToPlayer <= npcController.approachDistance ? "Press" : string.Empty;
        }

        NixController nix = obj.GetComponent<NixController>();
        if (nix != null)
        {
            return "Press";
        }

        BobberClick bobber = obj.GetComponent<BobberClick>();
        if (bobber != null)
        {
            return "Press";
        }

        // An object found movable returns empty at once, so animation, trigger, shop and billboard
        // checks never give it a press face. IsMovable is always false in Play mode, so this
        // matters only in the builder modes.
        if (IsMovable(obj))
        {
            return string.Empty;
        }

        string result = HasClicableAnimation(obj);
        if (!string.IsNullOrEmpty(result))
        {
            return result;
        }

        if (HasMultiTrigger(obj))
        {
            return "Press";
        }

        if (HasMultiPlayerTrigger(obj))
        {
            return "Press";
        }

        if(HasUnpainted(obj))
        {
            return "Press";
        }

        if(HasNPCShop(obj))
        {
            return "Press";
        }
        BillboardEvent billboardEvent = obj.GetComponent<BillboardEvent>();
        if(billboardEvent && billboardEvent.CloseEnough)
        {
           return "Press"; 
        }

        return string.Empty;
    }

    /// <summary>
    /// Walks from the object up through its parents. On each level a PlaceableMazeItem, then a
    /// PlaceableYardObject, decides the result through its Properties.clickable flag and ends the
    /// walk. A BuilderRotatable on any level makes the object movable.
    /// </summary>
    bool IsMovable(GameObject obj)
    {
        if (BuilderOptions.Instance != null && BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play)
        {
            return false;
        }

        GameObject parent = obj;
        while (parent && parent.transform)
        {
            PlaceableMazeItem item = parent.GetComponent<PlaceableMazeItem>();
            if (item)
            {
                if (item.GetComponent<Properties>() != null && item.GetComponent<Properties>().clickable)
                {
                    return true;
                }
                return false;//already found a match stop this madness
            }
            PlaceableYardObject yardItem = parent.GetComponent<PlaceableYardObject>();
            if (yardItem)
            {
                if (yardItem.GetComponent<Properties>() != null && yardItem.GetComponent<Properties>().clickable)
                {
                    return true;
                }
                return false;//already found a match stop this madness
            }
            BuilderRotatable builderItem = parent.GetComponent<BuilderRotatable>();
            if(builderItem)
            {
                return true;
            }
            // Reaching the root without a match ends the walk with false.
            if (parent.transform.parent)
            {
                parent = parent.transform.parent.gameObject;
            }
            else
            {
                break;
            }
        }

        return false;
    }

    /// <summary>
    /// Houses are recognised only outside Play mode and while no BuilderUpgradeHouse exists. A
    /// LoadMazeScene on the object or any of its children is enough.
    /// </summary>
    bool IsHouse(GameObject obj)
    {
        if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play || BuilderUpgradeHouse.Instance != null)
        {
            return false;
        }
        return obj.GetComponentInChildren<LoadMazeScene>() != null;
    }

    /// <summary>
    /// In Builder and EditRoom modes only movability decides; in other modes, or with no
    /// BuilderOptions, one of the two script checks must pass.
    /// </summary>
    bool IsInteractable(GameObject obj)
    {
        if (BuilderOptions.Instance != null)
        {
            switch (BuilderOptions.Instance.editMode)
            {
                //allow clicking on interactable objects if in builder mode
                case BuilderOptions.EditMode.Builder:
                case BuilderOptions.EditMode.EditRoom:
                    return IsMovable(obj);
            }
        }

        if (!HasInteractableScript(obj) && !HasInteractableBuildingScript(obj))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only OnClick simple triggers count. A distance-based trigger also needs a valid cursor
    /// distance and the aquarium edit menu hidden. A trigger without a distance check needs an
    /// LDCollectItem on the same object.
    /// </summary>
    bool HasClickableSimpleTrigger(GameObject go)
    {
        LDSimpleTrigger script = go.GetComponent<LDSimpleTrigger>();
        if (script != null && script.eventType.Equals(LDSimpleTrigger.EventType.OnClick))
        {
            if (script.useDistance)
            {
                if (script.IsCursorDistanceValid(script.triggerDistance) &&
                    !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.AquariumEdit))
                {
                    return true;
                }
            }
            else
            {
                LDCollectItem item = go.GetComponent<LDCollectItem>();
                if (item != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True only for an object with an LDAnimation that is not one of the recognised clickable
    /// animations, has a clickable simple trigger, and has no TaskCollectableItem, no
    /// DestroyListener and no child named "painted".
    /// </summary>
    bool HasInteractableScript(GameObject obj)
    {
        if (obj.GetComponent<LDAnimation>() == null)
        {
            return false;
        }

        string result = HasClicableAnimation(obj);
        // HasClicableAnimation never returns null, so this is the same as testing for a non-empty
        // stem.
        if (result != string.Empty)
        {
            return false;
        }

        if (HasClickableSimpleTrigger(obj) == false)
        {
            return false;
        }

        if (obj.GetComponent<TaskCollectableItem>() != null)
        {
            return false;
        }

        if (obj.GetComponent<DestroyListener>() != null)
        {
            return false;
        }

        if (HasPainted(obj))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// If the object has no LDAnimation but has a simple trigger, the animation is looked up
    /// further down the hierarchy. Without either, the result is empty.
    /// </summary>
    string HasClicableAnimation(GameObject obj)
    {
        LDAnimation script = obj.GetComponent<LDAnimation>();
        if (script == null)
        {
            LDSimpleTrigger simpTrigger = obj.GetComponent<LDSimpleTrigger>();
            if (simpTrigger != null)
            {
                script = obj.GetComponentInChildren<LDAnimation>();
                return HasClicableAnimation(script);
            }
            return string.Empty;
        }
        return HasClicableAnimation(script);
    }

    /// <summary>
    /// Maps the animation clip's name to a face stem by exact, case-sensitive match. The listed
    /// names give "Press", and "PlateShake" gives "Cursor", which GetFace turns into "Icon Cursor"
    /// and "Icon CursorClick". Any other name, a missing clip or a missing script gives empty.
    /// </summary>
    string HasClicableAnimation(LDAnimation lda)
    {
        if(lda == null)
        {
            return string.Empty;
        }
        if(lda.anim == null)
        {
            return string.Empty;
        }
        switch(lda.anim.name)
        {
            case "sit"        :
            case "sleep"      :
            case "slide"      :
            case "stru014"    :
            case "Drum"       :
            case "stru015"    :
            case "stru015idle":
            case "INTR001"    :
            case "INTR001STOP":
            case "topiarydance":
                return "Press";
            case "PlateShake":
                return "Cursor";
            default: 
                return string.Empty;
        }
    }

    bool HasInteractableBuildingScript(GameObject obj)
    {
        bool cursorDistanceValid = false;

        BuildingTaskHandler handler = obj.GetComponent<BuildingTaskHandler>();
        if (handler != null && handler.IsCursorDistanceValid())
        {
            cursorDistanceValid = true;
        }
        return cursorDistanceValid;
    }

    bool HasMultiTrigger(GameObject obj)
    {
        LDMultiStageTrigger script = obj.GetComponent<LDMultiStageTrigger>();
        return script != null && script.eventType == LDMultiStageTrigger.EventType.OnClick;
    }

    /// <summary>
    /// A clickDistance of -1 turns off the range check, and so does the lack of a PlayerController.
    /// A distance equal to the limit still passes: with clickDistance 3 and the player 3 units
    /// away, the result is true.
    /// </summary>
    bool HasMultiPlayerTrigger(GameObject obj)
    {
        MultiplayerQuestTrigger mpt = obj.GetComponent<MultiplayerQuestTrigger>();
        if (mpt != null)
        {
            //validate distance
            if (mpt.clickDistance != -1 && PlayerController.Instance != null)
            {
                float dist = Vector3.Distance(PlayerController.Instance.position, obj.transform.position);
                if (dist > mpt.clickDistance)
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// A store needs a trigger parent, and that parent's triggerDistance sets the range the cursor
    /// check uses.
    /// </summary>
    bool HasNPCShop(GameObject obj)
    {
        LDNPCStoreObject store = obj.GetComponent<LDNPCStoreObject>();
        return store != null && store.triggerParent != null && store.IsCursorDistanceValid(store.triggerParent.triggerDistance);
    }

    bool HasSwapMesh(GameObject obj)
    {
        LDSwapMesh sm = obj.GetComponent<LDSwapMesh>();
        return sm != null;
    }

    bool HasCoinScript(GameObject obj)
    {
        RewardSequenceMonoDontFallThrough rs = obj.GetComponent<RewardSequenceMonoDontFallThrough>();
        return rs != null;
    }

    /// <summary>
    /// Needs both a child named "unpainted" and a clickable simple trigger on the object itself.
    /// </summary>
    bool HasUnpainted(GameObject obj)
    {
        if (obj.transform.FindChild("unpainted") == null)
        {
            return false;
        }
        if(!HasClickableSimpleTrigger(obj))
        {
            return false;
        }

        return true;
    }

    bool HasPainted(GameObject obj)
    {
        return obj.transform.FindChild("painted") != null;
    }

    /// <summary>
    /// Unity's overloaded == treats a destroyed object as null, so such an object comes back as a
    /// real null.
    /// </summary>
    GameObject ObjectUnderMouse()
    {
        GameObject gameObject = Mouse.Instance.gameObjectUnderMouse;
        if (gameObject == null)
        {
            return null;
        }

        return gameObject;
    }

    /// <summary>
    /// Walks from the widget under the mouse up through its parents; any hidden ancestor makes the
    /// result false. With no widget under the mouse the result is true.
    /// </summary>
    bool Visible()
    {
        for (UIWidget widget = UIManager.Instance.widgetUnderMouse; widget != null; widget = widget.parent)
        {
            if (widget.visible == false)
            {
                return false;
            }
        }
        return true;
    }

    public string GetFace()
    {
        // The portrait frame overrides all other checks and always shows the default faces.
        if (MouseOverPortraitFrame.isMouseOver)
        {
            mCurrentOverFace = defaultOverFace;
            mCurrentClickFace = defaultClickFace;
            return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? defaultClickFace : defaultOverFace;
        }


        // A search is requested only when nothing is cached and UIManager has no widget under the
        // mouse. It looks for widgets handling both button-up and button-down events.
        if (mCurrentWidget == null && UIManager.Instance.widgetUnderMouse == null)
        {
            UIManager.Instance.FindWidgetUnderMouse((int)(UIEventManager.EventType.ButtonUp | UIEventManager.EventType.ButtonDown));
        }
        if (mCurrentWidget != UIManager.Instance.widgetUnderMouse)
        {
            mCurrentWidget = UIManager.Instance.widgetUnderMouse;
            if (mCurrentWidget != null)
            {
                mCurrentWidgetParent = mCurrentWidget.parent;
            }
            else
            {
                mCurrentWidgetParent = null;
            }
        }

        // The UI branch needs the mouse over a visible widget chain whose parent still matches the
        // cached one. Otherwise the object under the mouse in the scene decides the face.
        if (UIManager.Instance.isMouseOverWidget && Visible() && UIManager.Instance.widgetUnderMouse.parent == mCurrentWidgetParent)
        {            
            // Only widgets whose event mask is exactly ButtonUp|ButtonDown get a hover face. Any
            // other mask, including one with extra flags, shows nothing until pressed.
            if (UIManager.Instance.widgetUnderMouse.eventHandling != (uint)(UIEventManager.EventType.ButtonUp | UIEventManager.EventType.ButtonDown))
            {
                return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? defaultClickFace : string.Empty;
            }

            // The Highlighted check runs before the Enabled check, so a button holding the UI
            // cursor shows the press face even when disabled.
            if ((UIManager.Instance.widgetUnderMouse is UIButton) || UIManager.Instance.widgetUnderMouse.GetType().IsSubclassOf(typeof(UIButton)))
            {
                if (((UIManager.Instance.widgetUnderMouse as UIButton).state & (uint)UIButton.State.Highlighted) != 0)
                {
                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? buttonClickFace : buttonOverFace;
                }
            }

            if ((UIManager.Instance.widgetUnderMouse is UIButton) || UIManager.Instance.widgetUnderMouse.GetType().IsSubclassOf(typeof(UIButton)))
            {
                if ((UIManager.Instance.widgetUnderMouse as UIButton).GetState(UIButton.State.Enabled) == false)
                {
                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? defaultClickFace : string.Empty;
                }
            }

            if ((UIManager.Instance.widgetUnderMouse is UISlider) || UIManager.Instance.widgetUnderMouse.GetType().IsSubclassOf(typeof(UISlider)))
            {
                if (((UIManager.Instance.widgetUnderMouse as UISlider).state & (uint)UISlider.State.Highlighted) != 0)
                {
                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? buttonClickFace : buttonOverFace;
                }
            }

            // Help sub-pictures always show the button faces, without checking state.
            if (UIManager.Instance.widgetUnderMouse is UIBoundaryCheckHelpSubPicture)
            {
                return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? buttonClickFace : buttonOverFace;
            }                     

            if (IsWidgetClickable(UIManager.Instance.widgetUnderMouse))
            {
                return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? buttonClickFace : buttonOverFace;
            }

            // A UI widget that matched nothing shows no face on hover and the default click face
            // only while pressed.
            return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? defaultClickFace : string.Empty;
        }
        else
        {
            GameObject obj = ObjectUnderMouse();
            if (obj != null)
            {

                // Doors get their own faces only in Play mode; in other modes they fall through to
                // the checks below.
                if (IsDoor(obj))
                {
                    if (BuilderOptions.Instance != null && BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play)
                    {
                        if (IsCloseToDoor(obj))
                        {
                            // The open face is offered only when no player task is running; during
                            // a task the disabled face shows even at the door.
                            if (TaskController.Instance.currentPlayerTask == null)
                            {
                                mCurrentOverFace = openOverFace;
                                mCurrentClickFace = openClickFace;
                            }
                            else
                            {
                                mCurrentOverFace = openDisabledFace;
                                mCurrentClickFace = openDisabledFace;

                            }
                        }
                        else
                        {
                            mCurrentOverFace = openDisabledFace;
                            mCurrentClickFace = openDisabledFace;
                        }

                        return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? mCurrentClickFace : mCurrentOverFace;
                    }
                }

                if (InactiveDuringMicroGame(obj))
                {
                    mCurrentOverFace = defaultOverFace;
                    mCurrentClickFace = defaultClickFace;

                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? mCurrentClickFace : mCurrentOverFace;
                }

                string result = IsGather(obj);
                if (!string.IsNullOrEmpty(result))
                {
                    // Example: a "Grab" stem gives "Icon GrabOver" and "Icon GrabClick", and a
                    // "Press" stem gives "Icon PressOver" and "Icon PressClick".
                    mCurrentOverFace = result == "Cursor" ? "Icon Cursor" : "Icon " + result + "Over";
                    mCurrentClickFace = "Icon " + result + "Click";
                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? mCurrentClickFace : mCurrentOverFace;
                }

                // Aquarium pick-up mode overrides every later check, so any object under the mouse
                // shows the net faces.
                if (BuilderOptions.Instance != null && BuilderOptions.Instance.aquariumMode == BuilderOptions.AquariumMode.PickUp)
                {
                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? aquariumClickFace : aquariumOverFace;
                }
                if (BuilderOptions.Instance != null && IsMovable(obj))
                {                    
                    if(BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Move)
                    {
                        mCurrentOverFace = moveOverFace;
                        mCurrentClickFace = moveClickFace;
                    }
                    else if(BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Rotate)
                    {
                        mCurrentOverFace = rotateOverFace;
                        mCurrentClickFace = rotateClickFace;
                    }
                    else if(BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Pickup)
                    {
                        mCurrentOverFace = pickupOverFace;
                        mCurrentClickFace = pickupClickFace;
                    }
                    else if(BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Upgrade && IsHouse(obj))
                    {
                        mCurrentOverFace = upgradeOverFace;
                        mCurrentClickFace = upgradeClickFace;
                    }
                    
                    // If movementMode matches none of the cases, or it is Upgrade and the object
                    // is not a house, the pair from the previous call is returned.
                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? mCurrentClickFace : mCurrentOverFace;
                }

                // With the same inputs, IsGather has already returned "Grab" whenever this check
                // passes, unless the object has a reward-sequence script. So objects that reach
                // this point show the disabled grab face.
                if (HasClickableSimpleTrigger(obj))
                {
                    mCurrentOverFace = grabDisabledFace;
                    mCurrentClickFace = grabDisabledFace;

                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? mCurrentClickFace : mCurrentOverFace;
                }

                result = IsClickable(obj);
                if (!string.IsNullOrEmpty(result))
                {
                    mCurrentOverFace = result == "Cursor" ? "Icon Cursor" : "Icon " + result + "Over";
                    mCurrentClickFace = "Icon " + result + "Click";
                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? mCurrentClickFace : mCurrentOverFace;
                }

                if (IsInteractable(obj))
                {
                    mCurrentOverFace = interactiveOverFace;
                    mCurrentClickFace = interactiveClickFace;

                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? mCurrentClickFace : mCurrentOverFace;
                }

                // Objects that are only flagged clickable in Properties get the default faces, the
                // lowest-priority match.
                Properties objProperties = Mouse.Instance.gameObjectUnderMouse.GetComponent<Properties>();
                if (objProperties != null && objProperties.clickable)
                {
                    mCurrentOverFace = defaultOverFace;
                    mCurrentClickFace = defaultClickFace;

                    return Mouse.Instance.IsButtonDown(KeyCode.Mouse0) ? defaultClickFace : defaultOverFace;
                }
            }
        }

        // Nothing matched, so the pair is reset: no over face and the default click face.
        mCurrentOverFace = string.Empty;
        mCurrentClickFace = defaultClickFace;

        return string.Empty;
    }

}
