using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The named areas of the current zone, each known by its own colour (GSFZone.Area), and the
/// caption that shows the name of the area the player walks into: the area whose centre is
/// nearest the player.
/// </summary>
public class ZoneAreasColorConvertor
{
	public static readonly ZoneAreasColorConvertor Instance = new ZoneAreasColorConvertor();

	private const string cCaptionName = "ZoneAreaCaption";

	private Dictionary<Color, GSFZone.Area> mAreas = new Dictionary<Color, GSFZone.Area>();
	private GSFZone.Area mCurrentArea = null;
	private UITextArea mCaption = null;

	public ZoneAreasColorConvertor()
	{
	}

	/// <summary>
	/// The caption widget, made on first use.
	/// </summary>
	public UIWidget captionFrame
	{
		get
		{
			if (mCaption == null)
			{
				mCaption = UIManager.Instance.root.AddWidget<UITextArea>(cCaptionName, true);
				mCaption.visible = false;
				// It spans the screen: shown (HUDManager.ToggleMiniGameHUD shows it after a
				// mini-game), it would take every click meant for the world.
				mCaption.eventHandling = (uint)UIWidget.EventHandling.None;
			}
			return mCaption;
		}
	}

	public void AddArea(GSFZone.Area area)
	{
		mAreas[area.color] = area;
	}

	/// <summary>
	/// Shows the caption when the player is nearer another area's centre than before.
	/// </summary>
	public void ShowAreaName()
	{
		if (mAreas.Count == 0 || PlayerController.Instance == null)
		{
			return;
		}
		Vector3 position = PlayerController.Instance.transform.position;
		GSFZone.Area nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (GSFZone.Area area in mAreas.Values)
		{
			Vector3 offset = area.centerPosition - position;
			offset.y = 0f;
			float distance = offset.sqrMagnitude;
			if (distance < nearestDistance)
			{
				nearestDistance = distance;
				nearest = area;
			}
		}
		if (nearest != null && nearest != mCurrentArea)
		{
			mCurrentArea = nearest;
			UITextArea caption = captionFrame as UITextArea;
			caption.text = nearest.name;
			caption.visible = true;
		}
	}

	/// <summary>
	/// Forgets the current area, keeping the zone's areas (travel within the zone).
	/// </summary>
	public void CleanUp()
	{
		mCurrentArea = null;
		if (mCaption != null)
		{
			mCaption.visible = false;
		}
	}

	/// <summary>
	/// Forgets everything (logout).
	/// </summary>
	public void Clear()
	{
		mAreas.Clear();
		mCurrentArea = null;
		mCaption = null;
	}
}
