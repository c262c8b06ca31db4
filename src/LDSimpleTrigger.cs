using UnityEngine;
using System;
using System.Collections.Generic;


[AddComponentMenu("Scripts/LD/LD Simple Trigger")]


public class LDSimpleTrigger : LDScript
{
    // Enum describes the types of events
    public enum EventType {
		// collisions
		OnCollisionEntry,
		OnCollisionExit,
		OnCollisionStay,
        // triggers
        OnTrigEnter,
        OnTrigStay,
        OnTrigExit,
        OnClick,
        OnExternalTrigger,
        OnDistEnter
    }

	/// <summary>
	/// Tags a collider must carry to fire the trigger
	/// </summary>
	public enum CollTag
	{
		Untagged,
		Finish,
		Player,
		Item,
		Water,
	}
	
	public bool triggerActive;
	public bool keepTriggerActive;
    public EventType eventType;

	public List<string> ldScriptList = new List<string>();
	
	public bool addCollectableItem;	// if true, task items are picked up with the trigger to disappear them
    private bool mStartCalled = false;
	
	public bool useDistance;		// if true, the event script will use distance from the trigger to fire off a script
	public float triggerDistance;	// the distance used in the above param to fire scrip
    public float mOldTriggerDistance = 999;

    public bool forcedTrigger;      // if true, this event will fire any scripts regardless of interactivty state. Used for auto-triggering scripts.
	public bool onlyPlayerInteraction;	// if true, this event will fire any scripts only if player interactivty state. Used to trigger a script by Player-only
	public bool autoTrigger;    // Triggers the scripts on monobehaviour's Start()
	public bool sync;
	public bool onlyIfPlayerEnabled;    // if true, scripts only fire while the player is enabled
	public CollTag collTag;		// if set, only colliders with this tag fire the trigger

	public static Dictionary<int, LDSimpleTrigger> AllLDSTs = new Dictionary<int, LDSimpleTrigger>();

    public string triggerEvent = string.Empty;

    public override void StartScript()
	{		
		// External triggers fire at once instead of being armed; triggers on a microgame's task
		// item stay unarmed.
		if (eventType == EventType.OnExternalTrigger)
			TriggerScripts();
		else if(gameObject.GetComponent<TaskActionItem>() != null && gameObject.GetComponent<TaskActionItem>().microgame != null )
		{
			Debug.LogWarning("Trigger for " + name + " is not activated in microgame");

		}
		else
			triggerActive=true;
	}
	
	public override void EndScript()
	{
	}

    protected override void OnEnable()
    {
        base.OnEnable();        
        
    }
    	
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    // Use this for initialization
    private void Start()
    {
		if(addCollectableItem)
			mStartCalled=true;

        if (!string.IsNullOrEmpty(triggerEvent))
        {
            NotificationService<bool>.AddListener(triggerEvent, OnTriggerEvent);
        }

        if (autoTrigger)
        {
            // Trigger the scripts.
            TriggerScripts();
        }

        // Register syncable triggers by the hash of their object path; if the path is reused, the latest trigger wins.
        int pathHash = GetObjectPath().GetHashCode();
        if (ShouldSync(pathHash))
        {
            if (!AllLDSTs.ContainsKey(pathHash))
            {
                AllLDSTs.Add(pathHash, this);
            }
            else
            {
                AllLDSTs[pathHash] = this;
            }
        }

    }

    private void OnDestroy()
    {
        if (!string.IsNullOrEmpty(triggerEvent))
        {
            NotificationService<bool>.RemoveListener(triggerEvent, OnTriggerEvent);
        }

        int pathHash = GetObjectPath().GetHashCode();
        // Removes the entry by path hash only while it still belongs to this trigger.
        if (AllLDSTs.ContainsKey(pathHash) && AllLDSTs[pathHash] == this)
        {
            AllLDSTs.Remove(pathHash);
        }

    }

	private void OnMonoEvent(EventType occurredEvent)
	{
		if (eventType == occurredEvent && triggerActive)
			TriggerScripts();		
	}
	
    private void OnMonoEventTrigger(EventType occurredEvent, Collider collider)
    {
		bool playerInteract = CheckPlayerInteraction(collider);
		bool correctCollTag = CheckCollTag(collider);
		if(triggerActive && playerInteract && correctCollTag)
		{
	        if (eventType == occurredEvent)
	            TriggerScripts();
			// "ALT-CLICK" to add task item triggered as ontrigenter while the event is onclick
			else if(addCollectableItem && eventType == EventType.OnClick && occurredEvent == EventType.OnTrigEnter)
			{
				// makes the trigenter reqire onlyplayerinteraction as true
				playerInteract = CheckPlayerInteraction(collider,true);
				if(playerInteract)
					TriggerScripts();
			}
		}
    }
	
	private void OnMonoEventCollision(EventType occurredEvent, Collision collision)
    {
		bool playerInteract = CheckPlayerInteraction(collision);
		if (eventType == occurredEvent && triggerActive && playerInteract)
            TriggerScripts();
	}
    
	
	#region trigger functions

	void OnCollisionEnter(Collision collision) {
		OnMonoEventCollision(EventType.OnCollisionEntry, collision);
	}

    void OnCollisionStay(Collision collision)
    {
        OnMonoEventCollision(EventType.OnCollisionStay, collision);
    }
	
	void OnCollisionExit(Collision collision) {
		OnMonoEventCollision(EventType.OnCollisionExit, collision);
	}
	
    void OnTriggerEnter(Collider collider)
    {
		OnMonoEventTrigger(EventType.OnTrigEnter, collider);
    }

    void OnTriggerEvent(bool param)
    {
        // Unity's overloaded null check catches a destroyed trigger whose listener is still
        // registered.
        if (this!=null && gameObject!=null && triggerActive)
        {
            // forcedTrigger stays set after this, so later clicks skip the widget and menu checks
            // and later triggers skip the interaction check.
            forcedTrigger = true;
            TriggerScripts();
        }
    }

    void Update()
    {
        if(triggerActive)
        {
            if ((eventType == EventType.OnDistEnter) && (PlayerController.Instance != null))
            {
                float dist = Vector3.Distance(PlayerController.Instance.position, transform.position);
                // Fires only on the frame the player crosses inward over the distance; the
                // starting value of 999 lets a player already inside fire once on the first frame.
                if (dist <= triggerDistance && mOldTriggerDistance > triggerDistance)
                    TriggerScripts();

                // Stored every frame, so the player must leave the radius and come back to fire
                // again.
                mOldTriggerDistance = dist;
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
		OnMonoEventTrigger(EventType.OnTrigExit, collider);
    }

    void OnMouseDown()
    {
        // Clicks over the portrait frame never reach the trigger, whatever the trigger settings.
        if (MouseOverPortraitFrame.isMouseOver)
        {
            if (eventType == EventType.OnClick && triggerActive)
            {
                Debugger.LogForLD("LDSimpleTrigger was not activated due to portrait");
            }
            return;
        }

        // get widget
        if (UIManager.Instance != null && !forcedTrigger)
        {
            if (UIManager.Instance.widgetUnderMouse != null)
            {
                if (eventType == EventType.OnClick && triggerActive)
                {
                    Debugger.LogForLD("LDSimpleTrigger blocked by widget: " + UIManager.Instance.widgetUnderMouse.name);
                }

                return;
            }
            // If we're looking at an open mission notification, don't trigger!!!
            if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MissionDetails))
            {
                return;
            }
        }
		OnMonoEvent(EventType.OnClick);
    }
    #endregion

	// Manual trigger that will force startup of script
	public virtual void TriggerScripts()
	{
        mUseDistance = useDistance;

        // Unless forced, the script manager can veto the interaction before any distance or player
        // checks.
        if (!LDScriptManager.Instance.IsInteractionValid(this) && !forcedTrigger)
			return;

        if(IsDistanceValid(triggerDistance))
        {
            // If player enabled is on, need to check player's enabled flag (otherwise the interaction will fail on server)
            if(!onlyIfPlayerEnabled || NixManager.Instance.IsPlayerEnabled())
            {
                // Update the compare changer because if fires off before all the changer has value
                if(gameObject.GetComponent<CompareChanger>() != null)
                    gameObject.GetComponent<CompareChanger>().UpdateValue();

		// Picking up the task item happens before the scripts run; if pickup is refused, no script
		// fires.
		if (addCollectableItem && !CheckAndTakeAction(true))
		{
			    Debugger.LogForLD("LDSimpleTrigger not activated : addCollectableItem && !CheckAndTakeAction");
			    return;
		}

                bool unmountScript = false;
                // If the player is mounted, only certain ldscripts should be triggered.(like dialogs or the animation to get off the mount)
                if(LDScriptManager.Instance.playerMounted)
                {
                    // Loop through all the scripts and check for an LDAnimation. If the animation doesn't need to stop the player's movement (like an npc waving), 
                    // fucntionality should be left as is. but that LDAnimation must be disabled after having its script triggered in the trigger.
                    foreach(string ldScriptName in ldScriptList)
                    {
                        LDScript ldScript = GetLDScript(ldScriptName, gameObject); ;
                        // First pass clears visited flags along each script chain so the second
                        // pass starts fresh; stopping at an unvisited script assumes the chain was
                        // marked from its head.
                        while(ldScript != null && ldScript.visited)
                        {
                            ldScript.visited = false;
                            ldScript = GetLDScript(ldScript.nextScript, ldScript.gameObject);
                        }

                        ldScript = GetLDScript(ldScriptName, gameObject);
                        // Second pass marks each script in the chain as visited; the visited flag
                        // also stops the walk if a chain loops back on itself.
                        while(ldScript != null && !ldScript.visited)
                        {
                            if(ldScript.GetType().Equals(typeof(LDAnimation)))
                            {
                                LDAnimation ldAnim = (LDAnimation)ldScript;
                                if(ldAnim.stopPlayerMovement)
                                {
                                    // Breaking here leaves the rest of the chain unmarked, so the
                                    // next trigger's clearing pass is not confused by a partial
                                    // run.
                                    unmountScript = true;
                                    ldScript = null;
                                    // this should stop all other checking so they're not marked as visited.
                                    break;
                                }
                            }

                            ldScript.visited = true;
                            ldScript = GetLDScript(ldScript.nextScript, ldScript.gameObject);
                        }
                        // if any of the LDScripts are animations that actually unmount the player, unmount the player.
                        if(unmountScript)
                        {
                            break;
                        }
                    }

                    // While mounted, any chain holding an animation that stops player movement
                    // blocks the whole trigger.
                    if(unmountScript)
                    {
                        return;
                    }
                }
                foreach (string x in ldScriptList)
                {
                        // if forced... prevention of unmountng
                    if (forcedTrigger){
                        // Forced triggers skip any script whose name contains "mount", "interact"
                        // or "sit", matched case-insensitively, e.g. "SitOnBench" is skipped.
                        string xL = x.ToLower();
                        if (xL.Contains("mount") || xL.Contains("interact") || xL.Contains("sit"))
                        {
                            // don't trigger anything unmounting us when ldscript forces our trigger
                            continue; // skipping
                        }
                    }
                    
                    TriggerScript(x);
                }

                // A one-shot trigger turns itself off; a click trigger is also moved to the
                // ignore-raycast layer so it no longer receives clicks.
                if (!keepTriggerActive)
                {
                    triggerActive = false;

                    if (eventType == EventType.OnClick)
                        gameObject.layer = RaycastLayer.IgnoreRaycast;
                }
            }
        }
	}
    /// <summary>
    /// this function is a temporary way to trigger scripts when somebody else triggers your simpletrigger
    /// this prevents the object from going inactive due to a lack of player interactivity before triggering scripts
    /// it also prevents requests back to the server and ignores mount restrictions (since otherwise this would cause an infinite loop on events that require changing mounts)
    /// </summary>
    public virtual void TriggerScriptsRemote()
    {
        if (gameObject.GetComponent<CompareChanger>() != null)
            gameObject.GetComponent<CompareChanger>().UpdateValue();

        if (addCollectableItem && !CheckAndTakeAction(true, false))
        {
            Debugger.LogForLD("LDSimpleTrigger not activated : addCollectableItem && !CheckAndTakeAction");
            return;
        }

        bool unmountScript = false;
        // If the player is mounted, only certain ldscripts should be triggered. (like dialogs or the animation to get off the mount)
        if (LDScriptManager.Instance.playerMounted)
        {
            // Loop through all the scripts and check for an LDAnimation. If the animation doesn't need to stop the player's movement (like an npc waving), 
            // fucntionality should be left as is. but that LDAnimation must be disabled after having its script triggered in the trigger.
            foreach (string ldScriptName in ldScriptList)
            {
                LDScript ldScript = GetLDScript(ldScriptName, gameObject); ;
                // Unlike TriggerScripts, this walk uses no visited flags; a local set of seen
                // scripts stops it if a chain's nextScript links loop back.
                HashSet<LDScript> seenScripts = new HashSet<LDScript>();
                while (ldScript != null && seenScripts.Add(ldScript))
                {
                    if (ldScript.GetType().Equals(typeof(LDAnimation)))
                    {
                        LDAnimation ldAnim = (LDAnimation)ldScript;
                        if (ldAnim.stopPlayerMovement)
                        {
                            unmountScript = true;
                            ldScript = null;
                            break;
                        }
                    }

                    ldScript = GetLDScript(ldScript.nextScript, ldScript.gameObject);
                }

                // if any of the LDScripts are animations that actually unmount the player, unmount the player.
                if (unmountScript)
                {
                    break;
                }
            }

            if (unmountScript)
            {
                return;
            }
        }
        foreach (string x in ldScriptList)
        {
            // if forced... prevention of unmountng
            if (forcedTrigger)
            {
                string xL = x.ToLower();
                if (xL.Contains("mount") || xL.Contains("interact") || xL.Contains("sit"))
                {
                    // don't trigger anything unmounting us when ldscript forces our trigger
                    continue; // skipping
                }
            }

            TriggerScript(x);
        }

        if (!keepTriggerActive)
        {
            triggerActive = false;

            if (eventType == EventType.OnClick)
                gameObject.layer = RaycastLayer.IgnoreRaycast;
        }
    }

    /// <summary>
    /// Does the requested action for any TaskActionItem
    /// </summary>
	public bool CheckAndTakeAction(bool takeAction)
	{
        return CheckAndTakeAction(takeAction, true);
    }

    public bool CheckAndTakeAction(bool takeAction, bool isLocal)
    {
        TaskActionItem taskActionItem = gameObject.GetComponent<TaskActionItem>();
        if( taskActionItem != null )
		{
            // Each rule that refuses the pickup returns false before the item is taken; a warning
            // is shown only when no other message is on screen.
            if (TaskController.Instance.currentSubTask != null && taskActionItem.TaskInfo != null && !TaskController.Instance.currentSubTask.ValidTaskItem(taskActionItem.TaskInfo.GSFOid))
            {
                if (MessageDialogManager.Instance.GetCurrentMessage() == null && MessageDialogManager.Instance.GetCurrentTimedMessage() == null)
                {
                    MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Task Completed", "You've already collected this item. Keep Looking!");
                }

                return false;
            }

            if (TaskController.Instance.currentTask != null && taskActionItem.TaskInfo != null && TaskController.Instance.currentTask.Status == Task.StatusType.GoToNpc)
            {
                if (MessageDialogManager.Instance.GetCurrentMessage() == null && MessageDialogManager.Instance.GetCurrentTimedMessage() == null)
                {
                    MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Task Completed", "You have already picked up the required number of items!");
                }
                return false;
            }

            if (LDScriptManager.Instance.taskItemState == LDScriptManager.TaskItemState.MaxReached)
            {
                if (MessageDialogManager.Instance.GetCurrentMessage() == null && MessageDialogManager.Instance.GetCurrentTimedMessage() == null)
                {
                    MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Unload Backpack", "Unload your backpack at the cannon to shoot the Mech-a-Nix!");
                }
                return false;
            }

            // Returns false with no message when the max pack has been taken.
            if( LDScriptManager.Instance.taskItemState == LDScriptManager.TaskItemState.MaxPackTaken )
            {
                return false;
            }			

			if (takeAction)
                taskActionItem.Action(1, isLocal);
		}
        // Objects without a TaskActionItem always pass.
        return true;
	}	
	
	#region EventType Checks

	/***********************************************************************************************************************
		They work by returning true if it passes the condition.
	
	***********************************************************************************************************************/
	
	private bool CheckPlayerInteraction(Collision collision)
	{		
		if(!onlyPlayerInteraction)
			return true;
		
		// Only colliders on the avatar layer count as player interaction.
		return collision.gameObject.layer == RaycastLayer.Avatar;
	}
	
	private bool CheckPlayerInteraction(Collider collider, bool ignoreOnlyPlayerInteraction = false)
	{		
		if(!onlyPlayerInteraction && !ignoreOnlyPlayerInteraction)
			return true;
		
		return collider.gameObject.layer == RaycastLayer.Avatar;
	}

	private bool CheckCollTag(Collider collider)
	{
		// if Collider Tag != None
		if(collTag != (int)CollTag.Untagged)
		{
			// check if the tag on the object matches the specified tag
			return collider.gameObject.tag.Equals(collTag.ToString());
		}
		else
			return true;
	}

	#endregion
	
	public bool IsStartCalled()
	{
		return mStartCalled;
	}
    /// <summary>
    /// this function lets you trigger the simple trigger via a script,
    /// same as if it were touched.
    /// </summary>
    /// <param name="isUseDistance"></param>
    public void ForceStartScript(bool isUseDistance)
    {
        if (!isUseDistance)
        {
            // Turning distance use off here is permanent for this trigger, since the field is
            // never restored.
            useDistance = false;
        }
        forcedTrigger = true;
        TriggerScripts();
    }

    /// <summary>
    /// removes every entry of the script list that resolves to a script of the given type.
    /// an entry is either "object:scriptName" or a local (non-hierarchical!!) script name,
    /// which is the name set in the script!!!
    /// use on client only
    /// </summary>
    public void RemoveScripts(Type scriptType)
    {
        // Iterates backwards so removing an entry does not shift the indices still to be visited.
        for (int i = ldScriptList.Count - 1; i >= 0; i--)
        {
            string name = ldScriptList[i];
            if (!String.IsNullOrEmpty(name))
            {
                LDScript foundScript = null;
                // An entry like "Door:Open" is looked up as script "Open" under object "Door"; an
                // entry without a colon is matched against script names on scriptObjectParent.
                string[] nameParts = name.Split(':');
                if (nameParts.Length > 1)
                {
                    foundScript = GetLDScriptInHierachy(nameParts[0], nameParts[1]);
                }
                else if (scriptObjectParent != null)
                {
                    LDScript[] scripts = scriptObjectParent.GetComponents<LDScript>();
                    foreach (LDScript s in scripts)
                    {
                        if (s.scriptName == nameParts[0])
                        {
                            foundScript = s;
                            break;
                        }
                    }
                }
                // Matches the exact type only; subclasses of scriptType are kept.
                if ((foundScript != null) && (foundScript.GetType() == scriptType))
                {
                    // this needs to be exactly the reverse of what we loaded for safety of the reverse loop!!
                    ldScriptList.RemoveAt(i);
                }

            }
        }
    }
    


}
