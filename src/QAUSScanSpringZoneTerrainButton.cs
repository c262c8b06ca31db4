/*
 * Sets the label and enabled state of the terrain scan button. During a scan it offers cancelling;
 * otherwise it is enabled only when logged in with a current zone.
 */
using UnityEngine;

public class QAUSScanSpringZoneTerrainButton : UIScript
{
	private UIButton mOwner;

	public override void OnInit()
	{
		if (owner is UIButton)
		{
			mOwner = (UIButton)owner;
		}
		else
		{
			DestroySelf();
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (QAProfilerScanTerrain.Instance.IsScanning())
		{
			// The enabled state is not changed here, so it keeps whatever the last non-scanning
			// frame set.
			mOwner.text = "Cancel Scan";
		}
		else
		{
			mOwner.SetState(UIButton.State.Enabled, GameSettings.isLoggedIn && ZoneManager.Instance.currentZone != null);
			mOwner.text = "Scan Spring Zone";
		}
		mOwner.textColor = ((!mOwner.GetState(UIButton.State.Enabled)) ? Color.grey : Color.white);
	}
}
