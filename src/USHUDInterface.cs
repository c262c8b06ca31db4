using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script of the HUD layout's root frame: the HUD's visibility (with a lock held during scene
/// fades), its Decorate and Build buttons, the inventory filter buttons, input blocking while
/// another screen owns the input, and whether the Spring Bay zone is open to the player.
/// </summary>
public class USHUDInterface : UIScript
{
	private static USHUDInterface mInstance;
	private static bool mVisible					= true;

	/// <summary>
	/// While set, IsVisible leaves the HUD as it is; visibilityPrime still changes it.
	/// </summary>
	public static bool visiblityLocked				= false;

	public bool springZoneUnlocked					= false;

	private UIButton mDecorateButton;
	private UIButton mBuilderButton;
	private uint mEventHandling;
	private bool mIgnoringInput						= false;

	private static readonly Dictionary<ItemFilterType, string> mFilterButtons = new Dictionary<ItemFilterType, string>() {
		{ ItemFilterType.AvatarItem, UIWidgetName.PetFilter_Button },
		{ ItemFilterType.Clothing, UIWidgetName.PetFilter_Button },
		{ ItemFilterType.ConsumableCategory, UIWidgetName.ConsumablesFilter_Button },
		{ ItemFilterType.MazeItem, UIWidgetName.MazeFilter_Button },
		{ ItemFilterType.HouseCategory, UIWidgetName.HouseFilter_Button },
		{ ItemFilterType.Decoration, UIWidgetName.HouseFilter_Button },
		{ ItemFilterType.Yard, UIWidgetName.YardFilter_Button },
		{ ItemFilterType.Dances, UIWidgetName.DancesFilter_Button },
		{ ItemFilterType.Feelings, UIWidgetName.FeelingsFilter_Button },
		{ ItemFilterType.Gestures, UIWidgetName.GesturesFilter_Button },
		{ ItemFilterType.ShowOff, UIWidgetName.ShowOffFilter_Button }
	};

	public static USHUDInterface Instance
	{
		get { return mInstance; }
	}

	public static bool IsVisible
	{
		get { return mVisible; }
		set
		{
			if (!visiblityLocked)
			{
				visibilityPrime(value);
			}
		}
	}

	public UIButton DecorateButton
	{
		get { return mDecorateButton; }
	}

	public UIButton BuilderButton
	{
		get { return mBuilderButton; }
	}

	/// <summary>
	/// Shows or hides the HUD whatever the lock says.
	/// </summary>
	public static void visibilityPrime(bool visible)
	{
		mVisible = visible;
		if (mInstance != null && mInstance.owner != null)
		{
			mInstance.owner.visible = visible;
		}
	}

	public override void OnInit()
	{
		mInstance = this;
		mDecorateButton = owner.FindWidget(UIWidgetName.DecorateMode_HomeEdit_Button) as UIButton;
		mBuilderButton = owner.FindWidget(UIWidgetName.BuilderMode_HomeEdit_Button) as UIButton;
		owner.visible = mVisible;
		CheckSpringZoneLocked();
	}

	public override void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	/// <summary>
	/// Blocks or restores the HUD's input, keeping the handling it had before.
	/// </summary>
	public void IgnoreInput(bool ignore)
	{
		if (ignore == mIgnoringInput)
		{
			return;
		}
		mIgnoringInput = ignore;
		if (ignore)
		{
			mEventHandling = owner.eventHandling;
			owner.eventHandling = (uint)UIWidget.EventHandling.None;
		}
		else
		{
			owner.eventHandling = mEventHandling;
		}
	}

	/// <summary>
	/// Shows a filter's button pressed and the others not; with apply, the inventory grid is
	/// switched to that filter too.
	/// </summary>
	public void SelectFilter(ItemFilterType filter, bool apply)
	{
		string selected;
		mFilterButtons.TryGetValue(filter, out selected);
		foreach (string name in new HashSet<string>(mFilterButtons.Values))
		{
			UIButton button = owner.FindWidget(name) as UIButton;
			if (button != null)
			{
				button.SetState(UIButton.State.Pressed, name == selected);
			}
		}
		if (apply && USPopulateInventoryGrid.Instance != null)
		{
			USPopulateInventoryGrid.Instance.SetCategory(filter);
			USPopulateInventoryGrid.Instance.RepopulateGrid();
		}
	}

	/// <summary>
	/// Spring Bay counts as unlocked when the zone list has it and it is not locked.
	/// </summary>
	public void CheckSpringZoneLocked()
	{
		springZoneUnlocked = false;
		foreach (GSFZone zone in ZoneManager.Instance.zones)
		{
			if (zone != null && zone.name == "Spring Bay" && !zone.isLocked)
			{
				springZoneUnlocked = true;
			}
		}
	}
}
