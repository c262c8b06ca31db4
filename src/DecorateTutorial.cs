/*
 * Guides the player through decorating with an oscillating arrow in two steps: first it points at
 * the decorate filter icon, then at the inventory dock once the builder mode changes. Start runs
 * only for the yard owner in play mode with no current zone and no existing arrow. A click on the
 * decorate icon or a done button arms a one-shot "BuilderModeChanged" listener that moves the
 * arrow, and mAddListener keeps that listener from being added twice. A QuestCompleted
 * notification that matches this mission removes every listener and destroys the shared arrow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DecorateTutorial : TutorialBase 
{
	#region Private Members
    /// <summary>
    /// Current step; it selects how OnMouseButton interprets a click.
    /// </summary>
    private Steps mStep;
    /// <summary>
    /// True while a BuilderModeChanged listener is registered; it guards against double
    /// registration and tells ItemPlaced to remove the handlers.
    /// </summary>
    private bool mAddListener = false;
    /// <summary>
    /// Parent and position captured at the first step so that PointArrowDecorateAgain can move the
    /// arrow back from the dock.
    /// </summary>
    private UIWidget mSavedParent = null;
    private Vector2 mSaveDecoratePosition = Vector2.zero;
    private string mDoneIcon = "GreenDoneBTN";
	/// <summary>
	/// Quest oid compared in CheckIfMissionCompleted to decide whether a completed quest belongs to
	/// this tutorial.
	/// </summary>
	private GSFOID missionOid;
	#endregion
	
	#region Private Methods and Accessors
	private enum Steps
    {
        ClickDecorateIcon,
        PlaceItem
    }
	
	/// <summary>
	/// The icon name depends on whether the builder is in the maze, so home and yard point at
	/// different filter buttons.
	/// </summary>
	private string mDecorateIcon 
	{
        get
        {
			if (BuilderOptions.Instance.isInMaze)
			{
				return "DecorateFilterHome";
			}
			else
			{
				return "DecorateFilterYard";
			}
        }
    }
	#endregion

	#region Overrides
    public override void Start(GSFOID mission)
    {
		if (ZoneManager.Instance.yardPlayerId == ClientManager.Instance.player.oid 
			&& BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Yard 
			&& BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play
			&& ZoneManager.Instance.currentZone == null)
		{
			// Only one tutorial arrow may exist at a time, because arrow is static on
			// TutorialBase.
			if (ArrowExist())
			{
				return;
			}
			
	        missionOid = mission;
	        base.Start(mission);
	        PointArrowDecorate();
			
			NotificationService<Notification>.RemoveListener(NotificationTypes.QuestCompleted.ToString(),
						new CallbackDelegate<Notification>(ItemPlaced));
			NotificationService<Notification>.AddListener(NotificationTypes.QuestCompleted.ToString(),
						new CallbackDelegate<Notification>(ItemPlaced));
	    }
    }

    private void PointArrowDecorate()
    {
        mStep = Steps.ClickDecorateIcon;
        PointArrow(mDecorateIcon, "DecorateFilterDummy", "Icon arrowUp", Vector2.up);
        HUDManager.Instance.ToggleTutorialArrow(true);
        // The arrow's parent and position are saved right after PointArrow places it.
        mSavedParent = arrow.parent;
        mSaveDecoratePosition = arrow.position;

        USOscillateWidget oscillate = arrow.AddScript<USOscillateWidget>();
        oscillate.Oscillate(new Vector2(0, 10), new Vector2(0, 0), 0.5f);
    }

    public override bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        switch (mStep)
        {
            case Steps.ClickDecorateIcon:
                // Only a click on the target icon while it is enabled arms the listener; the step
                // itself changes later, in PointArrowYard.
                if (UIManager.Instance.widgetUnderMouse == mTargetIcon)
                {
                    bool enabled = (mTargetIcon as UIButton).GetState(UIButton.State.Enabled);
                    if (enabled)
                    {
                        ListenBuilderChanged();
                    }
                }
                break;

            case Steps.PlaceItem:
                // In the place step, a click on any widget whose name contains the done icon name
                // counts.
                if (UIManager.Instance.widgetUnderMouse != null && UIManager.Instance.widgetUnderMouse.name.Contains(mDoneIcon))
                {
                    ListenBuilderChangedAgain();
                }
                break;
        }

        return false;
    }

  
    /// <summary>
    /// Hides the arrow and waits for the next builder mode change, when PointArrowDecorateAgain
    /// restores the arrow over the decorate icon.
    /// </summary>
    private void ListenBuilderChangedAgain()
    {
        if (!mAddListener)
        {
            NotificationService<BuilderOptions.EditMode>.AddListener("BuilderModeChanged", PointArrowDecorateAgain);
            mAddListener = true;
            HUDManager.Instance.ToggleTutorialArrow(false);
            arrow.RemoveScript<USOscillateWidget>();
        }
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself, restores the up-arrow face and the saved parent
    /// and position, returns to the first step and restarts the oscillation; the mode argument is
    /// ignored.
    /// </summary>
    private void PointArrowDecorateAgain(BuilderOptions.EditMode mode)
    {
        NotificationService<BuilderOptions.EditMode>.RemoveListener("BuilderModeChanged", PointArrowDecorateAgain);
        mAddListener = false;
        mStep = Steps.ClickDecorateIcon;
        arrow.SetFace("Icon arrowUp", false);

        arrow.parent = mSavedParent;
        arrow.region.SetRect(mSaveDecoratePosition.x, mSaveDecoratePosition.y, arrow.face.size.x, arrow.face.size.y);

        HUDManager.Instance.ToggleTutorialArrow(true);

        USOscillateWidget oscillate = arrow.AddScript<USOscillateWidget>();
        oscillate.Oscillate(new Vector2(0, 10), new Vector2(0, 0), 0.5f);
    }

    private void ListenBuilderChanged()
    {
        if (!mAddListener)
        {
            NotificationService<BuilderOptions.EditMode>.AddListener("BuilderModeChanged", PointArrowYard);
            mAddListener = true;
            HUDManager.Instance.ToggleTutorialArrow(false);
            arrow.RemoveScript<USOscillateWidget>();
        }
    }

    /// <summary>
    /// One-shot handler for the first mode change: it moves the arrow onto the inventory dock at a
    /// fixed offset, with a larger and slower oscillation, and switches to the place step.
    /// </summary>
    private void PointArrowYard(BuilderOptions.EditMode mode)
    {
        NotificationService<BuilderOptions.EditMode>.RemoveListener("BuilderModeChanged", PointArrowYard);
        mAddListener = false;
        HUDManager.Instance.ToggleTutorialArrow(true);
        mStep = Steps.PlaceItem;
        arrow.SetFace("Icon dockArrow", false);

		arrow.parent = InventoryManager.InventoryDock;
	    arrow.region.SetRect(200f, -80, arrow.face.size.x, arrow.face.size.y);

        USOscillateWidget oscillate = arrow.AddScript<USOscillateWidget>();
        oscillate.Oscillate(new Vector2(0, 30), new Vector2(0, 0), 0.7f);
    }

	/// <summary>
	/// Completions of other quests are ignored; a match drops both kinds of listener and destroys
	/// the arrow through CleanUp.
	/// </summary>
	private void ItemPlaced(Notification note)
    {
		if (!CheckIfMissionCompleted(note.objectId))
		{
			return;
		}
		
		NotificationService<Notification>.RemoveListener(NotificationTypes.QuestCompleted.ToString(),
                        new CallbackDelegate<Notification>(ItemPlaced));
        
        if (mAddListener)
        {
            // Both handlers are removed because mAddListener does not record which one is
            // registered.
            NotificationService<BuilderOptions.EditMode>.RemoveListener("BuilderModeChanged", PointArrowYard);
            NotificationService<BuilderOptions.EditMode>.RemoveListener("BuilderModeChanged", PointArrowDecorateAgain);
            mAddListener = false;
        }

        CleanUp();
    }
	
	/// <summary>
	/// True only when some tracked mission has a player quest with the given oid and a quest oid
	/// equal to the mission passed to Start.
	/// </summary>
	private bool CheckIfMissionCompleted(GSFOID playerQuestId)
	{
		foreach (KeyValuePair<GSFOID, MissionController.Mission> mission in MissionController.Instance.missions)
		{
			if (playerQuestId == mission.Value.missionPlayerQuest.oid
				&& missionOid == mission.Value.missionPlayerQuest.quest.oid)
			{
				return true;
			}
		}

		return false;
	}
	#endregion
}
