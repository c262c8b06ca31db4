/*
 * Drives the world map screen and the choice of a travel destination. FireEvent travels to the
 * zone stored under key 0 when there is no current zone, and otherwise returns to the home yard.
 * OnLoadComplete stores the loaded asset, and Instantiate must run after it: it clones the asset
 * below the scene, sets layers, switches to the map's camera and hooks input. setSelected and
 * getSelected keep one static selected zone that every instance shares, and they enable or disable
 * the travel button. The rotator arrows pick the outermost zone thumbnail on that side and replay
 * its mouse-up.
 */
#region

using System.Collections.Generic;

using UnityEngine;

#endregion

public class USWorldMap : GameEvents
{
	/// <summary>
	/// Key under which the map's own camera is registered with CameraManager and then activated.
	/// </summary>
	public const string CameraKey = "World Map Camera";

	/// <summary>
	/// Static, so it holds the most recently instantiated map for all instances.
	/// </summary>
	private static GameObject mWorldMap;

	/// <summary>
	/// Set by OnLoadComplete; Instantiate logs an error and returns while this is still null.
	/// </summary>
	private GameObject mUninstantiatedObj;

	private string mMenuLayout;

	/// <summary>
	/// Static selected destination; null means there is no valid travel target.
	/// </summary>
	private static GSFOID myID;

	/// <summary>
	/// Filled lazily by CreateZoneThumbnails on the first rotator click.
	/// </summary>
	private List<GameObject> mZoneThumbnails = new List<GameObject>();

	public override void FireEvent(object param)
	{
		if (ZoneManager.Instance.currentZone == null)
		{
			GSFZone z;
			// Key 0 is also the ordinal whose thumbnail has its particles enabled by
			// ZoneThumbnail.
			int h = 0;

			if (ZoneManager.Instance != null && ZoneManager.Instance.ZoneDictionary.TryGetValue(h, out z))
			{
				ZoneManager.Instance.TravelToZone(z.oid, true);
			}
		}
		else
		{
			ZoneManager.Instance.TravelToHomeYard(true, null);
		}
	}

	public void OnLoadComplete(string path, object gameObj, object param)
	{
		// If the loaded object is not a GameObject, the field becomes null and Instantiate will
		// refuse to run.
		mUninstantiatedObj = gameObj as GameObject;
	}

	public void Instantiate()
	{
		if (mUninstantiatedObj == null)
		{
			Debugger.LogError("World map is not downloaded yet.");
			return;
		}

		SoundManager.Instance.BGMWorldMapSwitch(true);

		// Prepare the world map : Change world map position, change layers
		mWorldMap = GameObject.Instantiate(mUninstantiatedObj);
		mWorldMap.name = "_WorldMap";
		mWorldMap.layer = RaycastLayer.OffScreen;

		// Only direct children are relayered: children with a ForemostPositionCollider go on
		// Default so raycasts can hit them, and the rest stay OffScreen.
		for (int i = mWorldMap.transform.GetChildCount() - 1; i >= 0; i--)
		{
			if (mWorldMap.transform.GetChild(i).gameObject.GetComponent<ForemostPositionCollider>() != null)
			{
				mWorldMap.transform.GetChild(i).gameObject.layer = RaycastLayer.Default;
			}
			else
			{
				mWorldMap.transform.GetChild(i).gameObject.layer = RaycastLayer.OffScreen;
			}
		}

		// Change position
		mWorldMap.transform.position = new Vector3(0, -100, 0);

		// Settings for USWorldMap to get rendered correctly
		if (mWorldMap.GetComponentInChildren<Camera>() != null && CameraController.Instance != null && CameraController.Instance.GetComponent<Camera>() != null)
		{
			CameraManager.Instance.RegisterCamera(CameraKey, mWorldMap.GetComponentInChildren<Camera>());
			CameraManager.Instance.ActivateCamera(CameraKey);
		}

        // Both handlers only return true.
        Keyboard.Instance.AddOnKey(101, HandleWorldMapFocus);
        Mouse.Instance.AddOnMove(101, OnMouseMove);

		UIWidget FunZoneContainer = UIManager.Instance.root.FindWidget("FunZoneContainer");

		if (FunZoneContainer != null)
		{
			UIButton FunZoneFrame = FunZoneContainer.FindWidget("FunZoneFrame") as UIButton;
			if (FunZoneFrame != null)
			{
				GSFZone zone = ZoneManager.Instance.GetZoneByName("FunZone");

				// The FunZone frame is disabled only when no zone with that name exists; otherwise
				// it is left untouched.
				if (zone == null)
				{
					FunZoneFrame.SetState(UIButton.State.Enabled, false);
				}
			}
		}
	}

	static public void setSelected(GSFOID id)
	{
		// A selection is kept only if it is non-null and differs from the current zone, compared
		// by ToLong; choosing the current zone clears the selection and disables the travel
		// button.
		if (id != null && ((ZoneManager.Instance.currentZone == null) || ZoneManager.Instance.currentZone.oid.ToLong() != id.ToLong()))
		{
			myID = id;

			if (USTravelButton.Instance != null)
			{
				USTravelButton.Instance.SetEnable(true);
			}
		}
		else
		{
			myID = null;

			if (USTravelButton.Instance != null)
			{
				USTravelButton.Instance.SetEnable(false);
			}
		}
	}

	static public GSFOID getSelected()
	{
		return myID;
	}

	/// <summary>
	/// Gathers direct children of the scene object named Rotator that carry a ZoneThumbnail. It
	/// returns false when Rotator is missing or has none, so the next click tries again.
	/// </summary>
	private bool CreateZoneThumbnails()
	{
		GameObject rotator = GameObject.Find("Rotator");

		if (!rotator)
		{
			Debug.LogError("USWorldMap.CreateZoneThumbnails ERROR! Rotator has not found");
			return false;
		}

		for (int i = 0; i < rotator.transform.childCount; i++)
		{
			Transform thmbObj = rotator.transform.GetChild(i);

			if (thmbObj.GetComponent<ZoneThumbnail>())
			{
				mZoneThumbnails.Add(thmbObj.gameObject);
			}
		}

		return (mZoneThumbnails.Count > 0);
	}

	private void OnRotatorClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
		if (mZoneThumbnails.Count == 0)
		{
			if (!CreateZoneThumbnails())
			{
				return;
			}
		}

		GameObject firstObj = null;

		// Left Arrow picks the thumbnail with the smallest world x and Right Arrow the one with
		// the largest positive x. Any other widget name leaves firstObj null, which is logged
		// below.
		if (widget.name == "Left Arrow")
		{
			// Find cliking side object
			float minPos = 100000;

			foreach (GameObject thmbObj in mZoneThumbnails)
			{
				float posX = thmbObj.transform.position.x;

				if (minPos > posX)
				{
					minPos = posX;
					firstObj = thmbObj;
				}
			}
		}
		else if (widget.name == "Right Arrow")
		{
			// Find cliking side object
			float maxPos = 0;

			foreach (GameObject thmbObj in mZoneThumbnails)
			{
				float posX = thmbObj.transform.position.x;

				if (maxPos < posX)
				{
					maxPos = posX;
					firstObj = thmbObj;
				}
			}
		}

		if (!firstObj)
		{
			Debug.LogError("USWorldMap.OnRotatorClick ERROR! Rotator has not found");
			return;
		}

		ZoneThumbnail zone = firstObj.GetComponent<ZoneThumbnail>();

		if (!zone)
		{
			Debug.LogError("USWorldMap.OnRotatorClick ERROR! ZoneThumbnail has not found");
			return;
		}

		// Replays the thumbnail's release, so the arrows act like a click on that zone.
		zone.MouseUp();
	}

	private bool HandleWorldMapFocus(KeyCode key, bool isDown)
	{
		return true;
	}
	private bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		return true;
	}

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);
    }

    
}
