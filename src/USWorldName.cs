/*
 * Builds a family name from three spinning wheels: left, middle and right. Each wheel holds seven
 * names fetched from IntroServiceCallManager under its own category, plus a rotation offset. The
 * visible name at index cBarIndex of each wheel is joined into the full name. Button handlers
 * change offsets, and the spin-animation done events set a changed flag. OnUpdate then redraws the
 * wheel and the full name. The Next button sends the joined name to the service; success advances
 * the intro, and failure shows a warning.
 */
using System.Collections.Generic;
using UnityEngine;

public class USWorldName : UIScript
{
	/// <summary>
	/// The row within the seven visible rows whose names form the chosen family name.
	/// </summary>
	private const int cBarIndex = 3;
	private const int cCount = 7;
	private const string cNameUsed = "Oh no! Another Zing picked that family name just before you!  Please try again.";
	/// <summary>
	/// Rotation offsets kept in the range 0 to cCount - 1, added to each row index modulo cCount.
	/// </summary>
	private int mLeftShift;
	private int mMidShift;
	private int mRightShift;
	/// <summary>
	/// Set by the done handlers and cleared in OnUpdate after redrawing, so each wheel is redrawn
	/// at most once per update.
	/// </summary>
	private bool mLeftChanged;
	private bool mMidChanged;
	private bool mRightChanged;
	private List<string> mLeftNames;
	private List<string> mMidNames;
	private List<string> mRightNames;

	private List<EventDelegate> mEventDelegates = new List<EventDelegate>();
	/// <summary>
	/// Snapshot of the name sent to the service, so the reply stores exactly what was checked.
	/// </summary>
	private string mPendingWorldName;

	public override void OnPostInit(UIWidget widget)
	{
		// Fills all three wheels at start; passing null skips the ButtonsDisabled event that a
		// click would fire.
		OnLeftRandomButtonPressed(null);
		OnMidRandomButtonPressed(null);
		OnRightRandomButtonPressed(null);
		AddEventDelegate("LeftRandomButtonPressed: Click", OnLeftRandomButtonPressed);
		AddEventDelegate("LeftDownButtonPressed: Click", OnLeftDownButtonPressed);
		AddEventDelegate("LeftUpButtonPressed: Click", OnLeftUpButtonPressed);
		AddEventDelegate("LeftRandomButtonDone", OnLeftRandomButtonDone);
		AddEventDelegate("LeftButtonDone", OnLeftButtonDone);
		AddEventDelegate("MidRandomButtonPressed: Click", OnMidRandomButtonPressed);
		AddEventDelegate("MidDownButtonPressed: Click", OnMidDownButtonPressed);
		AddEventDelegate("MidUpButtonPressed: Click", OnMidUpButtonPressed);
		AddEventDelegate("MidRandomButtonDone", OnMidRandomButtonDone);
		AddEventDelegate("MidButtonDone", OnMidButtonDone);
		AddEventDelegate("RightRandomButtonPressed: Click", OnRightRandomButtonPressed);
		AddEventDelegate("RightDownButtonPressed: Click", OnRightDownButtonPressed);
		AddEventDelegate("RightUpButtonPressed: Click", OnRightUpButtonPressed);
		AddEventDelegate("RightRandomButtonDone", OnRightRandomButtonDone);
		AddEventDelegate("RightButtonDone", OnRightButtonDone);
		AddEventDelegate("NextButtonPressed: Click", OnNextButtonPressed);
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mLeftChanged)
		{
			UpdateLeftNames();
			mLeftChanged = false;
		}
		if (mMidChanged) 
		{
			UpdateMidNames();
			mMidChanged = false;
		}
		if (mRightChanged)
		{
			UpdateRightNames();
			mRightChanged = false;
		}
	}

	public override void OnDestroy()
	{
		foreach(EventDelegate ed in mEventDelegates)
		{
			EventReceiver.UnregisterEvent(ed);
		}
		mEventDelegates.Clear();
	}

	/// <summary>
	/// An event name already in the list is not registered again. The backwards search stops at the
	/// first match, and that sets the flag that skips registration.
	/// </summary>
	private void AddEventDelegate(string eventName, EventDelegate.EvntDelegate eventHandler)
	{
		bool addHandler = false;
		
		for (int i = mEventDelegates.Count - 1; i >= 0 && !addHandler; i--)
		{
			if (mEventDelegates[i].eventName == eventName)
			{
				addHandler = true;
			}
		}
		
		if (!addHandler)
		{
			EventDelegate ed = new EventDelegate();
			ed.eventName = eventName;
			ed.callback = eventHandler;
			EventReceiver.RegisterEvent(ed);
			mEventDelegates.Add(ed);
		}
	}

	private void OnLeftRandomButtonPressed(object param)
	{
		if (param != null)
		{
			EventReceiver.TriggerEvent("ButtonsDisabled", null);
		}
		IntroServiceCallManager.Instance.GetRandomNames(7, "Family_1", LeftNameHandler);
	}

	/// <summary>
	/// A new list resets the offset to 0 and redraws immediately rather than waiting for OnUpdate.
	/// </summary>
	private void LeftNameHandler(List<string> names)
	{
		mLeftNames = names;
		mLeftShift = 0;
		UpdateLeftNames();
	}
	
	private void UpdateLeftNames()
	{
		// Fewer than cCount names draws nothing and leaves the full name as it was.
		if (mLeftNames != null && mLeftNames.Count >= cCount)
		{
			for (int i = 0; i <= 6; i++)
			{
				// The index wraps around, so with offset 3, row 5 shows name (3 + 5) % 7 = 1.
				EventReceiver.TriggerEvent("LeftName" + i, mLeftNames[(mLeftShift + i) % cCount]);
			}
			UpdateFullName();
		}
	}
	
	private void OnLeftDownButtonPressed(object param)
	{
		EventReceiver.TriggerEvent("ButtonsDisabled", null);
		// The offset changes here, but the display is redrawn only after a done event sets
		// mLeftChanged.
		mLeftShift = (mLeftShift + 1) % cCount;
	}
	
	private void OnLeftUpButtonPressed(object param)
	{
		EventReceiver.TriggerEvent("ButtonsDisabled", null);
		// Adding cCount - 1 instead of subtracting 1 keeps the value non-negative: offset 0
		// becomes (0 + 6) % 7 = 6.
		mLeftShift = (mLeftShift + cCount - 1) % cCount;
	}
	
	private void OnLeftRandomButtonDone(object param)
	{
		if ((mLeftNames != null) && (param is USSpinEvent.WidgetData))
		{
			// Several widgets can report done for one spin; the flag lets only the first advance
			// the wheel by one until OnUpdate clears it.
			if (!mLeftChanged)
			{
				OnLeftDownButtonPressed(null);
				mLeftChanged = true;
			}
			USSpinEvent.WidgetData widgetData = (USSpinEvent.WidgetData)param;
			// Buttons are re-enabled only by the event marked final, after the disable fired by
			// the shift above.
			if (widgetData.final)
			{
				EventReceiver.TriggerEvent("ButtonsEnabled", null);
			}
			RestorePositionAndAlpha(widgetData);
		}
	}

	private void OnLeftButtonDone(object param)
	{
		if ((mLeftNames != null) && (param is USSpinEvent.WidgetData))
		{
			USSpinEvent.WidgetData widgetData = (USSpinEvent.WidgetData)param;
			if (widgetData.final)
			{
				EventReceiver.TriggerEvent("ButtonsEnabled", null);
			}
			RestorePositionAndAlpha(widgetData);
			mLeftChanged = true;
		}
	}
	
	private void OnMidRandomButtonPressed(object param)
	{
		if (param != null)
		{
			EventReceiver.TriggerEvent("ButtonsDisabled", null);
		}
		IntroServiceCallManager.Instance.GetRandomNames(7, "Family_2", MidNameHandler);
	}
	
	private void MidNameHandler(List<string> names)
	{
		mMidNames = names;
		mMidShift = 0;
		UpdateMidNames();
	}
	
	private void UpdateMidNames()
	{
		if (mMidNames != null && mMidNames.Count >= cCount)
		{
			for (int i = 0; i <= 6; i++)
			{
				EventReceiver.TriggerEvent("MidName" + i, mMidNames[(mMidShift + i) % cCount]);
			}
			UpdateFullName();
		}
	}
	
	private void OnMidDownButtonPressed(object param)
	{
		EventReceiver.TriggerEvent("ButtonsDisabled", null);
		mMidShift = (mMidShift + 1) % cCount;
	}
	
	private void OnMidUpButtonPressed(object param)
	{
		EventReceiver.TriggerEvent("ButtonsDisabled", null);
		mMidShift = (mMidShift + cCount - 1) % cCount;
	}
	
	private void OnMidRandomButtonDone(object param)
	{
		if ((mMidNames != null) && (param is USSpinEvent.WidgetData))
		{
			if (!mMidChanged)
			{
				OnMidDownButtonPressed(null);
				mMidChanged = true;
			}
			USSpinEvent.WidgetData widgetData = (USSpinEvent.WidgetData)param;
			if (widgetData.final)
			{
				EventReceiver.TriggerEvent("ButtonsEnabled", null);
			}
			RestorePositionAndAlpha(widgetData);
		}
	}

	private void OnMidButtonDone(object param)
	{
		if ((mMidNames != null) && (param is USSpinEvent.WidgetData))
		{
			USSpinEvent.WidgetData widgetData = (USSpinEvent.WidgetData)param;
			if (widgetData.final)
			{
				EventReceiver.TriggerEvent("ButtonsEnabled", null);
			}
			RestorePositionAndAlpha(widgetData);
			mMidChanged = true;
		}
	}
	
	private void OnRightRandomButtonPressed(object param)
	{
		if (param != null)
		{
			EventReceiver.TriggerEvent("ButtonsDisabled", null);
		}
		IntroServiceCallManager.Instance.GetRandomNames(7, "Family_3", RightNameHandler);
	}
	
	private void RightNameHandler(List<string> names)
	{
		mRightNames = names;
		mRightShift = 0;
		UpdateRightNames();
	}
	
	private void UpdateRightNames()
	{
		if (mRightNames != null && mRightNames.Count >= cCount)
		{
			for (int i = 0; i <= 6; i++)
			{
				EventReceiver.TriggerEvent("RightName" + i, mRightNames[(mRightShift + i) % cCount]);
			}
			UpdateFullName();
		}
	}
	
	private void OnRightDownButtonPressed(object param)
	{
		EventReceiver.TriggerEvent("ButtonsDisabled", null);
		mRightShift = (mRightShift + 1) % cCount;
	}
	
	private void OnRightUpButtonPressed(object param)
	{
		EventReceiver.TriggerEvent("ButtonsDisabled", null);
		mRightShift = (mRightShift + cCount - 1) % cCount;
	}
	
	private void OnRightRandomButtonDone(object param)
	{
		if ((mRightNames != null) && (param is USSpinEvent.WidgetData))
		{
			if (!mRightChanged)
			{
				OnRightDownButtonPressed(null);
				mRightChanged = true;
			}
			USSpinEvent.WidgetData widgetData = (USSpinEvent.WidgetData)param;
			if (widgetData.final)
			{
				EventReceiver.TriggerEvent("ButtonsEnabled", null);
			}
			RestorePositionAndAlpha(widgetData);
		}
	}

	private void OnRightButtonDone(object param)
	{
		if ((mRightNames != null) && (param is USSpinEvent.WidgetData))
		{
			USSpinEvent.WidgetData widgetData = (USSpinEvent.WidgetData)param;
			if (widgetData.final)
			{
				EventReceiver.TriggerEvent("ButtonsEnabled", null);
			}
			RestorePositionAndAlpha(widgetData);
			mRightChanged = true;
		}
	}
	
	private void RestorePositionAndAlpha(USSpinEvent.WidgetData widgetData)
	{
		// Text widgets get empty text, their original shadow, and their original alpha with the
		// current RGB kept.
		if (widgetData.owner is UITextArea)
		{
			UITextArea ta = (UITextArea)widgetData.owner;
			ta.text = string.Empty;
			ta.shadow = widgetData.originalShadow;
			Color c = ta.textColor;
			ta.textColor = new Color(c.r, c.g, c.b, widgetData.originalAlpha);
		}
		// Each edge keeps its relative anchor, while its offset comes from the stored original
		// location fields.
		widgetData.owner.region.SetLeft(widgetData.owner.region.left.mRelative, widgetData.originalLocation.x);
		widgetData.owner.region.SetRight(widgetData.owner.region.right.mRelative, widgetData.originalLocation.width);
		widgetData.owner.region.SetTop(widgetData.owner.region.top.mRelative, widgetData.originalLocation.y);
		widgetData.owner.region.SetBottom(widgetData.owner.region.bottom.mRelative, widgetData.originalLocation.height);
	}

	private void UpdateFullName()
	{
		EventReceiver.TriggerEvent("FullName", GetWorldName());
	}
	
	private void OnNextButtonPressed(object param)
	{
		mPendingWorldName = GetWorldName();
		IntroServiceCallManager.Instance.SelectedName(mPendingWorldName, SelectedNameHandler, null);
	}
	
	/// <summary>
	/// A failure leaves the wheels and the stored world name untouched.
	/// </summary>
	private void SelectedNameHandler(bool success, object param)
	{
		if (success)
		{
			// Stores the name that was sent, even if a wheel moved while the request was pending.
			SelectionsManager.Instance.worldName = mPendingWorldName;
			
			// The player name joins the avatar name and the world name with one space.
			EventReceiver.TriggerEvent("SetPlayerName", SelectionsManager.Instance.avatarName + " " + SelectionsManager.Instance.worldName);
			if (IntroObjectController.Instance != null)
			{
				IntroObjectController.Instance.ActivateNextObject();
			}
		}
		else
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Error", cNameUsed);
		}
	}

	/// <summary>
	/// Concatenates with no separator, and any wheel without a full list adds nothing. With all
	/// offsets 0, each wheel contributes its name at index 3.
	/// </summary>
	private string GetWorldName()
	{
		string worldName = string.Empty;
		if (mLeftNames != null && mLeftNames.Count >= cCount)
		{
			worldName += mLeftNames[(mLeftShift + cBarIndex) % cCount];
		}
		if (mMidNames != null && mMidNames.Count >= cCount)
		{
			worldName += mMidNames[(mMidShift + cBarIndex) % cCount];
		}
		if (mRightNames != null && mRightNames.Count >= cCount)
		{
			worldName += mRightNames[(mRightShift + cBarIndex) % cCount];
		}
		return worldName;
	}
}
