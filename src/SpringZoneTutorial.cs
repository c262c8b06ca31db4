/*
 * Points an arrow at the zone button for a mission and removes it once the player clicks that
 * button or an enabled Go button. A static EventDelegate on "HideDock: Click" hides the arrow
 * while the dock animates. OnToggleEnd then waits for the "HideShowDock Complete" tween and places
 * the arrow against a fresh lookup of the button. Start does nothing if an arrow already exists or
 * any step of the mission is complete.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SpringZoneTutorial : TutorialBase
{
	#region Private Members
	private string mSpringZoneIcon = "ZoneBtn";
	private string mGoButton = "GoBTN";
	/// <summary>
	/// Static, so it outlives the tutorial instance; Start and OnToggleStart unregister it before
	/// replacing or abandoning it.
	/// </summary>
	private static EventDelegate mOnToggleEvent = null;
	#endregion

	#region Overrides
	public override void Start(GSFOID mission)
	{
		if (ArrowExist() || CheckIfOneStepCompleted(mission))
		{
			return;
		}

		base.Start(mission);

		
		PointArrowSpringZone();

		//Remove if it exists in case the play does the spring zone quest twice in one play
		if (mOnToggleEvent != null)
		{
			DestroyListeners();
		}

		mOnToggleEvent = new EventDelegate();
		mOnToggleEvent.eventName = "HideDock: Click";
		mOnToggleEvent.callback = OnToggleStart;
		EventReceiver.RegisterEvent(mOnToggleEvent);
	}

	public void DestroyListeners()
	{
		EventReceiver.UnregisterEvent(mOnToggleEvent);
		mOnToggleEvent = null;
	}
	public override bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		UIWidget target = UIManager.Instance.widgetUnderMouse;

		// A click on the target icon, or on any enabled button whose name contains "GoBTN", ends
		// the tutorial.
		if (target != null && (target == mTargetIcon ||
			(target is UIButton && (target as UIButton).GetState(UIButton.State.Enabled) && target.name.Contains(mGoButton))))
		{
			if (mOnToggleEvent != null)
			{
				DestroyListeners();
			}

			CleanUp();
		}

		return false;
	}

	private void PointArrowSpringZone()
	{
		PointArrow(mSpringZoneIcon, "ZoneBtnDummy", "Icon arrowDown", -Vector2.up);
		
		HUDManager.Instance.ToggleTutorialArrow(true);

		USOscillateWidget oscillate = arrow.AddScript<USOscillateWidget>();
		oscillate.Oscillate(new Vector2(0, -10), new Vector2(0, 0), 0.5f);
	}
	
	/// <summary>
	/// True when the mission is tracked and at least one of its steps is complete; a null or
	/// unknown mission gives false.
	/// </summary>
	private bool CheckIfOneStepCompleted(GSFOID mission)
	{
		if (mission != null && MissionController.Instance.missions.ContainsKey(mission))
		{
			foreach (KeyValuePair<GSFOID, MissionController.Mission.MissionStep> step in MissionController.Instance.missions[mission].steps)
			{
				if (step.Value.complete)
				{
					return true;
				}
			}
		}

		return false;
	}

	public void OnToggleStart(object param)
	{
		// If the arrow has already been cleaned up, the dock event is unregistered and nothing
		// else happens.
		if(arrow == null)
		{
			//Remove if it exists in case the play does the spring zone quest twice in one play
			if (mOnToggleEvent != null)
			{
				DestroyListeners();
			}
			
			return;
		}
		
		arrow.RemoveScript<USOscillateWidget>();
		arrow.visible = false;

		// OnToggleEnd is subscribed once per toggle and unsubscribes itself when the matching
		// tween completes.
		NotificationService<String>.AddListener("OnTweenComplete", OnToggleEnd);
	}
	public void OnToggleEnd(String eventName)
	{
		if (!eventName.Equals("HideShowDock Complete"))
		{
			return;
		}
		NotificationService<String>.RemoveListener("OnTweenComplete", OnToggleEnd);
		// The arrow fades back in only when neither the world shop nor the DressZing menu is open.
		if (!USWorldShopManager.Instance.worldShopOpen && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.DressZing))
		{
			arrow.AddScript<USFadeIn>();
		}

		// The target is looked up again and offset 58 pixels along -y. Horizontal padding is
		// dropped in full screen, but vertical padding is always subtracted, unlike in PointArrow.
		mTargetIcon = UIManager.Instance.root.FindWidget(mSpringZoneIcon);
		Vector2 temppt = CalculatePosition(mTargetIcon);
		temppt = CalculatePt(temppt, -Vector2.up);

		Vector2 size = arrow.face.size;
		arrow.region.SetRect(temppt.x - (GameSettings.isFullScreen ? 0 : UIManager.Instance.padding.x) - size.x / 2,
			temppt.y - UIManager.Instance.padding.y - size.y / 2, size.x, size.y);
		arrow.SetDirty();
		
		USOscillateWidget oscillate = arrow.AddScript<USOscillateWidget>();
		oscillate.Oscillate(new Vector2(0, -10), new Vector2(0, 0), 0.5f);
	}
	#endregion
}
