/*
 * Keeps one draggable destination marker on the zone map in step with a world object named
 * "Destination Point". A press starts a drag that shows a separate dragging icon, and Dragging
 * keeps that icon under the mouse. A release, or a "ClickOnZoneMapMarker" notification, turns the
 * screen point into a world point and checks it with IsPointReachable. If the point passes, the
 * world object and the marker move there. Reachability comes from a static accessible-area texture
 * once CreateAccessibleAreaPlane has built its plane, and otherwise from raycasts out of the
 * player. Clicking the placed marker removes the destination.
 */
using UnityEngine;
using System.Collections.Generic;

class ZoneMapDestinationMarker : ZoneMapObjectMarker
{
   	private static Texture2D mAccessibleAreaTexture;
	private bool mDragging;
	private UISubPicture mDraggingIcon;
	/// <summary>
	/// Names of colliders that count as borders; when no accessible-area plane exists, a raycast
	/// hit on any of them makes a point unreachable.
	/// </summary>
	List<string> bordersNames = new List<string> { "SpringTimeZone_Collision","SpringTime_Collision","SpringtimeCollisionNEW"};
	
    /// <summary>
    /// The marker is shown only when the scene already holds a destination object. Layer 10
    /// replaces the Destination layer that the base sets. The dragging icon is reused by name if it
    /// already exists, and it draws at layer 100.
    /// </summary>
    ZoneMapDestinationMarker(GameObject go)
        : base("ZoneMarkerIcon", ZoneMap.Instance.skinName, "Icon DestinationMarker", go, Layer.Destination)
    {
        if (go)
        {
            mZoneMarker.visible = true;
            UpdateLocation();
        }
        else
        {
            mZoneMarker.visible = false;
        }
        mZoneMarker.eventHandling = (uint)UIWidget.EventHandling.All;
        mZoneMarker.layer = 10;
        // A click on the placed marker removes the destination. Clicks on other markers arrive
        // through the notification and only move this marker while a drag is in progress.
        mZoneMarker.AddScript<USEventListener>().onMouseClick = OnRemove;
        NotificationService<Vector2>.AddListener("ClickOnZoneMapMarker", UpdateLocation);
		
        mDraggingIcon = mZoneMarker.parent.FindWidget("Icon DestinationMarkerDragging") as UISubPicture;
        if (mDraggingIcon == null)
        {
            mDraggingIcon = mZoneMarker.parent.AddWidget<UISubPicture>("Icon DestinationMarkerDragging");
            mDraggingIcon.skin = mZoneMarker.skin;
            mDraggingIcon.SetFace(mZoneMarker.face.name, true);
            mDraggingIcon.layer = 100;
        }
        mDraggingIcon.visible = false;
    }
	/// <summary>
	/// Shared by all instances; once it is set, IsPointReachable samples the texture instead of
	/// raycasting.
	/// </summary>
	static GameObject mMappingPlane = null;
	public bool isDragging
	{
		get {return mDragging;}
	}
	
	public static void CreateAccessibleAreaPlane(Texture AccessibleAreaTexture)
	{
		// Only the first call builds the plane; later calls keep the first texture.
		if (mMappingPlane)
			return;
		
		GameObject savePlane = GameObject.Find("map_home001");
		
		if (savePlane)
		{
			// The clone of the home map plane sits at y -4 under the same parent and shows the
			// accessible-area texture.
			mMappingPlane = Object.Instantiate(savePlane);
			mMappingPlane.transform.position = new Vector3(savePlane.transform.position.x, -4.0f, savePlane.transform.position.z);
			mMappingPlane.transform.parent = savePlane.transform.parent;
			
			mMappingPlane.name = "map_Accessible_area";
			
			MeshRenderer rendering = mMappingPlane.GetComponent<MeshRenderer>();
			rendering.material.SetTexture("_MainTex", AccessibleAreaTexture);
			
			mAccessibleAreaTexture = AccessibleAreaTexture as Texture2D;
		}
	
	}
		
    public static ZoneMapDestinationMarker Create()
    {
        GameObject go = GameObject.Find("Destination Point");
        return new ZoneMapDestinationMarker(go);
    }
	
	/// <summary>
	/// Centres a face-sized rect on pos and shifts it back by the UI padding; e.g. face 32x32,
	/// padding x 5 and y 10, and pos (100,200) give (79,174,32,32).
	/// </summary>
	private Rect MoveMarkerRect(Vector2 pos)
	{		
		return new Rect(pos.x - mZoneMarker.face.size.x / 2 - UIManager.Instance.padding.x, 
						pos.y - mZoneMarker.face.size.y / 2 - UIManager.Instance.padding.y, 
						mZoneMarker.face.size.x,
						mZoneMarker.face.size.y);
	}
	
	public void UpdateLocation(Vector2 pos)
	{
		if (!mDragging)
			return;
		
		// The drag ends here even if the point is rejected below; Dragging then hides the dragging
		// icon on its next call.
		mDragging = false;
		
		Vector2 screenPos = pos;
		// Removes the vertical padding that UpdateLocation() adds back when it projects the other
		// way, so both directions agree.
		screenPos.y -= UIManager.Instance.padding.y + UIManager.Instance.padding.w;
		Vector3 newPos3D = camera.ScreenToWorldPoint(screenPos);
		float zFix = camera.transform.position.z - newPos3D.z;			
		// Height is fixed at 1 and z is mirrored about the camera's z, the same mirror
		// UpdateLocation() applies; e.g. camera z 10 and point z 4 give 16.
		newPos3D = new Vector3(newPos3D.x, 1.0f, camera.transform.position.z + zFix);
		
		if (!IsPointReachable(newPos3D))
			return;
		
		// Adopts a scene object of that name or makes a sphere at zero scale, so the target exists
		// in the world without being seen.
		if (!mGO)
		{			
			GameObject destPoint = GameObject.Find("Destination Point");			
			if (!destPoint)
			{
				mGO = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				mGO.name = "Destination Point";
			}
			else
			{
				mGO = destPoint;
			}
			
			mGO.transform.localScale = new Vector3(0f, 0f, 0f);
			mGO.layer = RaycastLayer.Avatar;
		}
		
		mGO.transform.position = newPos3D;
		mZoneMarker.relativeRect = MoveMarkerRect(pos);
        mZoneMarker.visible = true;
		mZoneMarker.layer = 10;
	}
	
	private bool IsPointReachable(Vector3 newPosition)
	{		
		// Offsets by half the plane's scaled size so that the plane's edge maps to zero, then
		// scales to texture pixels. With x scale 2 and x 0, newPosX is 100, which is half of 200,
		// so MappingX is half the texture height.
		if (mMappingPlane)		
		{						
			float newPosX = newPosition.x + mMappingPlane.transform.localScale.x * 50f;
            float newPosZ = (newPosition.z + mMappingPlane.transform.localScale.z * 50f - mMappingPlane.transform.localPosition.z);
						
			float MappingX = newPosX / (mMappingPlane.transform.localScale.x * 100f) * mAccessibleAreaTexture.height; //scale plane on 100
			float MappingY = newPosZ / (mMappingPlane.transform.localScale.z * 100f) * mAccessibleAreaTexture.width;
			
			MappingX = MappingX + (mAccessibleAreaTexture.height - MappingX) * 2;
			
			Color pixel = mAccessibleAreaTexture.GetPixel((int)MappingY, (int)MappingX);
			
			
			// Only an exactly white pixel counts as reachable.
			if (pixel == Color.white)
				return true;
			else
				return false;			
		}

		// Without a plane, the straight line from the player to the point is blocked only by a hit
		// on a collider named in bordersNames; other hits are ignored.
		float length = (newPosition - PlayerController.Instance.gameObject.transform.position).magnitude;
		RaycastHit[] rayHits = Physics.RaycastAll(PlayerController.Instance.gameObject.transform.position,
			newPosition - PlayerController.Instance.gameObject.transform.position,
			length);
		
        if (rayHits == null)
        {
            return true;
        }

        foreach (RaycastHit currHit in rayHits)
        {
            if (currHit.collider == null)
            {
                continue;
            }

			if (bordersNames.Contains(currHit.collider.gameObject.name))
            {
                return false;
            }

        }

        return true;
	}

    public override void UpdateLocation()
    {
        if (!mGO)
        {
            return;
        }

		// Projects the world target back to the screen with the same z mirror and adds back the
		// padding that was removed when placing it.
		float zFix = camera.transform.position.z - mGO.transform.position.z;
        Vector2 pos3DOnScreen = camera.WorldToScreenPoint(new Vector3(mGO.transform.position.x, 1.0f, camera.transform.position.z + zFix));
        Vector2 pos3DOnScreenPadding = pos3DOnScreen;
        pos3DOnScreenPadding.y += UIManager.Instance.padding.y + UIManager.Instance.padding.w;

        mZoneMarker.relativeRect = MoveMarkerRect(pos3DOnScreenPadding);
    }
	
    public void Remove()
    {
        if (mGO)
        {
            // Destroys the world target, including one adopted from the scene, and hides the
            // marker; a second call does nothing.
            Object.Destroy(mGO);
            mGO = null;
            visible = false;
        }
    }
	
    void OnRemove(UIWidget widget, KeyCode key, Vector2 pos)
    {
		Remove();
    }
	
	public bool ContainsPoint(Vector2 pos)
	{
		return mZoneMarker.relativeRect.Contains(pos);
	}
	
	/// <summary>
	/// Left empty so that clicking this marker does not broadcast ClickOnZoneMapMarker as other
	/// markers do.
	/// </summary>
	protected override void ClickOnMarker(Vector2 pos)
	{
	}
	
	public void DraggingCommand(bool isDown)
	{
        if (isDown)
		{	
			mDragging = true;
			mDraggingIcon.visible = true;
		}
        else
        {
			// A release over a map UI control cancels the drag, and the destination stays where it
			// was.
			Vector2 pos = Mouse.Instance.position / UIManager.Instance.resolutionScale;
			if (ZoneMapUIManager.Instance.ClickOnControl(pos))
			{
				StopDragging();
				return;
			}
			
            UpdateLocation(pos);
        }
	}
	
	public void Dragging()
	{
		if (!mDragging)
		{
			mDraggingIcon.visible = false;
			return;
		}
		
		// Keeps the dragging icon centred under the mouse in UI coordinates.
		Vector2 pos = Mouse.Instance.position / UIManager.Instance.resolutionScale;
		mDraggingIcon.relativeRect = MoveMarkerRect(pos);
	}
	
	public void StopDragging()
	{
		mDragging = false;
		mDraggingIcon.visible = false;
	}
}
