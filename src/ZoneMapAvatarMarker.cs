/*
 * Draws the player's marker on the zone map as an icon at the player's projected position. A
 * separate arrow widget is offset by one of eight compass directions chosen from the player's yaw.
 * The static direction table must be built by CreateRotationDicitionary before CreateIcon runs.
 * Blink pulses the icon indefinitely and pulses the arrow for five seconds, after which the arrow
 * is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Marker that indicates current avatar position 
/// </summary>
class ZoneMapAvatarMarker : ZoneMapObjectMarker
{
    private Vector2 mOffsetArrow; 
    /// <summary>
    /// Keyed 0 to 7 in the order North through NorthWest. Each value pairs a direction name with
    /// two vectors, and CreateIcon reads only the second, which is the arrow's pixel offset.
    /// </summary>
    private static Dictionary<int, KeyValuePair<string, Vector2[]>> mRotations = new Dictionary<int, KeyValuePair<string, Vector2[]>>();

    private MiniMapUserMarkerBlink mMiniMapUserMarkerBlink;
    private MiniMapUserMarkerBlink mArrowMarkerBlink;
    private UISubPicture mAvatarArrow;

    public ZoneMapAvatarMarker() : base("User Marker Icon", ZoneMap.Instance.skinName,
                                        "Locator", PlayerController.Instance.gameObject,
                                        ZoneMapMarker.Layer.Avatar)
    {
        mMiniMapUserMarkerBlink = new MiniMapUserMarkerBlink(mZoneMarker);
        // The arrow blinker's five-second period counts from this construction, after which its
        // Blink returns false.
        mArrowMarkerBlink = new MiniMapUserMarkerBlink(mAvatarArrow, 5.0f);
    }

    public static void CreateRotationDicitionary()
    {
        // The table is built once; later calls return before Dictionary.Add would reject duplicate
        // keys.
        if (mRotations.Count > 0)
            return;

        string[] directions = {"North", "NorthEast", "East", "SouthEast", "South", "SouthWest", "West", "NorthWest"};

        float[] xArrow  = {	-0.6f,			-0.1f,		    -0.1f,		 0f,		   -0.5f,		    -1f,	    -1f,	     -1f};
        float[] yArrow  = {	-1,				-1,				-0.5f,	     -0.1f,			-0.1f,			 -0.1f,		  -0.6f,	 -1	    };
        float[] xOffset = {	 10,			-10,		    -10,	     -15,			 0,				  20,	    10,			 10	    };
        float[] yOffset = {	 10,			 10,	        0,			 -15,			-5,			    -10,		   0,		  5	    };
	    
        for (int i = 0; i < directions.Length; ++ i)
        {
            Vector2[] value = {new Vector2(xArrow[i], yArrow[i]), new Vector2(xOffset[i], yOffset[i])};
            mRotations.Add(i, new KeyValuePair<string, Vector2[]>(directions[i], value));
        }
    }

    protected override void CreateIcon( string iconName, string iconSkin, string faceName, ZoneMapMarker.Layer layer )
    {
        if (!mGO)
        {
            Debug.LogError("ZoneMapAvatarMarker.CreateIcon ERROR! mGO = null");
            return;
        }

        Quaternion q = mGO.transform.rotation;
        // Integer division gives 360/8 = 45 degrees per segment, so a yaw of 100 gives segment 2
        // (East). An empty table would cause a division by zero. A segment equal to the count
        // folds back to North.
        int segment = (int)(q.eulerAngles.y / (360/mRotations.Count));
        
        if (segment == mRotations.Count)
        {
            segment = 0;
        }

        string iconArrowType = "Icon Locater";
        mOffsetArrow = mRotations[segment].Value[1];

        CreateIconInternal( "Zone Marker " + iconName, iconSkin, iconArrowType, layer );

        if (mZoneMarker == null)
        {
            return;
        }
        
        mZoneMarker.SetFace(iconArrowType, true);
        mZoneMarker.eventHandling = (uint)UIWidget.EventHandling.None;
        mZoneMarker.visible = true;

        // The arrow is a sibling under the marker's parent, using the same skin and drawn one
        // layer above the marker.
        mAvatarArrow = mZoneMarker.parent.AddWidget<UISubPicture>("AvatarArrowIcon");
        mAvatarArrow.skin = mZoneMarker.skin;
        mAvatarArrow.SetFace("Icon AvatarArrow", true);
        mAvatarArrow.visible = true;
        mAvatarArrow.layer = mZoneMarker.layer+1;

        UpdateLocation();
    }

    /// <summary>
    /// Updates the avatar marker position
    /// </summary>
    public override void UpdateLocation()
    {
        if (!mGO)
        {
            return;
        }

        // The z passed to WorldToScreenPoint is 2 × camera z − object z, which reflects the
        // object's z about the camera's. For camera z 50 and object z 30 that gives 70.
        float offsetZ = ZoneMapMarker.camera.transform.position.z - mGO.transform.position.z;
        Vector2 pos = (Vector2)ZoneMapMarker.camera.WorldToScreenPoint(new Vector3(mGO.transform.position.x,
                                                                                    1,
                                                                                    ZoneMapMarker.camera.transform.position.z + offsetZ));
        // Take the mouse position relative to the UIRoot
        pos -= new Vector2(UIManager.Instance.padding.x, (- UIManager.Instance.padding.w));

        //translate by half of marker size (it is positioned relatively left top)
        mZoneMarker.relativeRect = new Rect(pos.x - mZoneMarker.face.size.x / 2,
                                            pos.y - mZoneMarker.face.size.y,
                                            mZoneMarker.face.size.x, 
                                            mZoneMarker.face.size.y);

        // The arrow is placed half its own size past the projected point, plus the direction
        // offset. A 20×20 arrow facing North, offset (10, 10), lands at pos + (20, 20).
        mAvatarArrow.relativeRect = new Rect(pos.x + mAvatarArrow.face.size.x/2 + mOffsetArrow.x,
                                             pos.y + mAvatarArrow.face.size.y/2 + mOffsetArrow.y,
                                             mAvatarArrow.face.size.x,
                                             mAvatarArrow.face.size.y);
    }

    public bool MouseOverIcon()
    {
        // Only the marker icon counts; hovering the arrow returns false.
        if (UIManager.Instance.widgetUnderMouse == mZoneMarker)
            return true;

        return false;
    }
    public void Blink()
    {
        this.mMiniMapUserMarkerBlink.Blink();
        
        // Once the arrow blinker's period has run out, the arrow is hidden on every later call
        // while the marker keeps blinking.
        if (!this.mArrowMarkerBlink.Blink())
        {
            this.mAvatarArrow.visible = false;
        }
    }

    /// <summary>
    /// Clicking the avatar marker does nothing.
    /// </summary>
    protected override void ClickOnMarker( Vector2 pos )
    {

    }
}
