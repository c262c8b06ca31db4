/*
 * Eagerly created singleton that decides whether the minimap may be used in the current zone.
 */
using UnityEngine;

public class MiniMapLayoutManager{
    private static MiniMapLayoutManager mInstance = new MiniMapLayoutManager();
    public static MiniMapLayoutManager Instance {
        get {
          return mInstance;
        }
    }
	
	private bool mCalling = false;
	public bool calling {
		get {
			return mCalling;
		}
	}
	
	/// <summary>
	/// Allowed only when a zone is loaded and its name is exactly "Spring Bay".
	/// </summary>
	public bool IsMiniMapAllowed(){
		if(ZoneManager.Instance.currentZone == null) {
			return false;
		}
		string zoneName = ZoneManager.Instance.currentZoneName;
		if(zoneName == "Spring Bay"){
			return true;
		}
		return false;
	}
    /// <summary>
    /// The button stays in the UI either way; only its Enabled state is switched.
    /// </summary>
    public void ShowHideMiniMap() {
        UIButton miniMapButton = UIManager.Instance.root.FindWidget("MiniMapBtn") as UIButton;
        if (miniMapButton == null) {
            Debug.LogError("ZoneMap.ShowLaunchButton Error! MiniMap is not found");
            return;
        }

        if (!IsMiniMapAllowed()) {
            miniMapButton.SetState(UIButton.State.Enabled, false);
            return;
        }

        miniMapButton.SetState(UIButton.State.Enabled, true);
    }
	
}
