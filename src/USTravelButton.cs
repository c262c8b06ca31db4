using UnityEngine;

/// <summary>
/// The world map's travel button: enabled once a zone other than the current one is chosen,
/// and a click travels to the chosen zone. The one in the layout is reachable as Instance.
/// </summary>

public class USTravelButton : UIScript
{
	static USTravelButton mInstance;

	public static USTravelButton Instance { get { return mInstance; } }

	public override void OnInit()
	{
		mInstance = this;
		SetEnable(false);
	}

	public override void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}

	public void SetEnable(bool enable)
	{
		UIButton button = owner as UIButton;
		if (button != null) button.SetState(UIButton.State.Enabled, enable);
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		UIButton button = owner as UIButton;
		if (button != null && !button.GetState(UIButton.State.Enabled)) return;

		GSFOID zone = USWorldMap.getSelected();
		if (zone == null) return;

		SetEnable(false);
		ZoneManager.Instance.TravelToZone(zone, true);
	}
}
