using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Base class for all radial menus
/// </summary>
public class RadialMenu : UIScript
{
    /// <summary>
    /// The properties of the player who owns the radial menu
    /// </summary>
    protected Properties properties;
	/// <summary>
	/// Texture to mask the UV's of the portrait texture
	/// </summary>
    private Texture2D mMaskTexture;
	/// <summary>
	/// Stores registered events for deregistering when the menu is closed
	/// </summary>
    protected List<EventDelegate> mRegisteredEvents = new List<EventDelegate>();
	/// <summary>
	/// Padding between the radial menu and the edge of the screen
	/// </summary>
    private float mBorderPadding = 3;
	/// <summary>
	/// Width of the portrait texture
	/// </summary>
    private int mTextureWidth = 256;
	/// <summary>
	/// Height of the portrait texture
	/// </summary>
    private int mTextureHeight = 256;
	
	/// <summary>
	/// The GSFOID of the player who owns the radial menu being displayed
	/// </summary>
    public GSFOID playerId
    {
        get
        {
            // Null until OnInit finds a Properties component on the selected object, so callers
            // must handle a null id.
            return properties != null ? properties.gsfOid : null;
        }
    }
	
	/// <summary>
	/// Called when the menu is first opened
	/// </summary>
    public override void OnInit()
    {
        // When the radial menu is initialized we want to make sure there is only one active per character
        if (RadialMenuManager.Instance != null)
        {
            // Raising this menu first keeps it above other windows before it becomes the active
            // one.
            owner.BringToFront();
			// Assign this menu as the active one
            RadialMenuManager.Instance.activeMenu = this;
			// Store the properties compent of the owner of the radial menu
            if (RadialMenuManager.Instance.selectedObj != null)
            {
                // If no object is selected, properties stays null and playerId returns null.
                properties = RadialMenuManager.Instance.selectedObj.GetComponent<Properties>();
            }

//close chat rollover
            UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Chat_Layout_NPC");
            // The lookup returns null when no chat rollover is open, so there is nothing to close.
            if (widget != null)
            {
                widget.DestroySelf();
            }

        }
    }
	
	/// <summary>
	/// Called when the menu is closed
	/// </summary>
    public override void OnDestroy()
    {
        // The check keeps a newer menu that has already replaced this one as active from being
        // cleared.
        if (RadialMenuManager.Instance != null && RadialMenuManager.Instance.activeMenu == this)
        {
            RadialMenuManager.Instance.activeMenu = null;
        }
		// Unregister any events registered in the creation of this menu
        UnRegisterEvents();
    }

    /// <summary>
    /// Assigns and registers event delegates
    /// </summary>
    /// <param name="name">"OnClick", "OnMouseEnter", "OnMouseExit"</param>
    /// <param name="onEventCallBack">Function to call on event</param>
    protected void AssignCallback(string name, EventDelegate.EvntDelegate onEventCallBack)
    {
        // Each delegate is kept in mRegisteredEvents so OnDestroy can unregister exactly what this
        // menu added.
        EventDelegate del = new EventDelegate();
        del.eventName = name;
        del.callback = onEventCallBack;
        mRegisteredEvents.Add(del);
        EventReceiver.RegisterEvent(del);
    }

    /// <summary>
    /// Returns the relative postion of the portrait texture into a screen rect
    /// </summary>
    /// <returns>The sub picture rect.</returns>
    public Rect GetSubPictureRect()
    {
        // An empty rect at zero is returned when the portrait widget is absent.
        Rect rect = new Rect();
        UISubPicture source = owner.FindWidget("RadialMenuPortrait") as UISubPicture;
        if (source != null)
        {
            // The widget's offset is relative to the menu, so the menu's own position is added to
            // get an absolute screen position.
            float x = owner.region.left.mAbsolute + source.region.left.mAbsolute;
            float y = owner.region.top.mAbsolute + source.region.top.mAbsolute;
            float w = source.region.right.mAbsolute - source.region.left.mAbsolute;
            float h = source.region.bottom.mAbsolute - source.region.top.mAbsolute;
            // This flips the top-origin UI coordinate into bottom-origin screen space. With
            // Screen.height 768, y 100 and h 50, y becomes 618.
            y = Screen.height - y - h;
            return new Rect(x, y, w, h);
        }
        return rect;
    }

    /// <summary>
    /// Displays the 3d render texture at the relative postion of the portrait texture
    /// </summary>
    /// <param name="snapshot">Snapshot.</param>
    public void DisplayPortrait(RenderTexture snapshot)
    {
        UISubPicture source = owner.FindWidget("RadialMenuPortrait") as UISubPicture;
        if (source != null)
        {
            UIRenderTexture snap = owner.AddWidget<UIRenderTexture>("PortraitTexture");
            float x = source.region.left.mAbsolute;
            float y = source.region.top.mAbsolute;
            float w = source.region.right.mAbsolute - source.region.left.mAbsolute;
            float h = source.region.bottom.mAbsolute - source.region.top.mAbsolute;
            snap.texture = snapshot;
            snap.region.SetRect(x, y, w, h);
			// Position the portrait texture behind the portrait mask
            snap.SetLayer(-100, true);
            snap.eventHandling = (uint)UIWidget.EventHandling.None;
        }
    }

    /// <summary>
    /// Displays the 2d texture at the relative postion of the portrait texture
    /// </summary>
    /// <param name="snapshot">Snapshot.</param>
    public void DisplayPortrait(Texture2D snapshot)
    {
        // Create a texture with an alpha channel draped over the player to use as a mask
        if (mMaskTexture == null)
        {
            // The load is asynchronous. The snapshot travels as the callback parameter, and
            // OnMaskTextureLoadComplete calls back in once the mask is set.
            DownloadManager.LoadAsset("RadialMask.png", OnMaskTextureLoadComplete, typeof (Texture2D), snapshot, true);
        }
        else
        {
            UISubPicture source = owner.FindWidget("RadialMenuPortrait") as UISubPicture;
            if (source != null)
            {
                UIPicture snap = owner.AddWidget<UIPicture>("PortraitTexture");

                float x = source.region.left.mAbsolute;
                float y = source.region.top.mAbsolute;
                float w = source.region.right.mAbsolute - source.region.left.mAbsolute;
                float h = source.region.bottom.mAbsolute - source.region.top.mAbsolute;
            
                Color[] pixels = snapshot.GetPixels();
                // The loops cover mTextureWidth by mTextureHeight, 256 by 256, so the snapshot
                // must hold at least that many pixels or the index overruns.
                for (int i = 0; i < mTextureWidth; i++)
                {
                    for (int j = 0; j < mTextureHeight; j++)
                    {
                        Color mask = mMaskTexture.GetPixelBilinear(i / (float)mTextureWidth, j / (float)mTextureHeight);
                        Color pix = pixels[i * mTextureHeight + j];
                        // Alpha is driven by brightness and scaled by 50, so it reaches 1 once
                        // r+g+b is 0.02. Near-black pixels stay transparent.
                        pix.a = (pix.r + pix.g + pix.b) * 50;
                        // Multiplying by the mask's red channel scales every channel, alpha
                        // included, so a mask value of 0 makes the pixel fully transparent.
                        pixels[i * mTextureHeight + j] = pix * mask.r;
                    }
                }
                snapshot.SetPixels(pixels);
                // SetPixels only changes the CPU copy, and Apply uploads it so the picture shows
                // the masked result.
                snapshot.Apply();
            
                snap.texture = snapshot;
                snap.region.SetRect(x, y, w, h);
				// Position the portrait texture in front of the mask if on the in world radial menu
                if (RadialMenuManager.Instance.activeMenu is NPCRadialMenu)
                    snap.SetLayer(100, true);
                else
					// Position the portrait texture behind the mask if on any other radial menu
                    snap.SetLayer(-100, true);
                snap.eventHandling = (uint)UIWidget.EventHandling.None;
            }
        }
    }
	
	/// <summary>
	/// Called when the portrait mask is downloaded
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="texture2d">Texture2d.</param>
	/// <param name="param">Parameter.</param>
    private void OnMaskTextureLoadComplete(string path, object texture2d, object param)
    {
        mMaskTexture = texture2d as Texture2D;
        // Only a Texture2D parameter triggers the redraw, so a load started without a snapshot
        // just caches the mask.
        if (param is Texture2D)
        {
            Texture2D texture = param as Texture2D;
            DisplayPortrait(texture);
        }
    }

    /// <summary>
    /// Positions the radial menu around a position
    /// </summary>
    /// <param name="pos">The position to position the radial menu around</param>
    public void PositionRadial(Vector2 pos)
    {
        float h = owner.region.bottom.mAbsolute - owner.region.top.mAbsolute;
        float w = owner.region.right.mAbsolute - owner.region.left.mAbsolute;
		// Convert to Screen space
        float y = (Screen.height / UIManager.Instance.resolutionScale) - ((pos.y / UIManager.Instance.resolutionScale + h));
        float x = pos.x / UIManager.Instance.resolutionScale;
		// Move builder radial to be in the middle of the object being selected
        if (RadialMenuManager.Instance.activeMenu is BuilderRadialMenu)
            x -= w / 2;

		// Clamp the radial menu to the edges of the screen
        if (x < 0)
        {
            // This sets x to mBorderPadding, so x -10 becomes 3.
            x += (mBorderPadding - x);
        }
        else if (x + w > (Screen.width / UIManager.Instance.resolutionScale))
        {
            // This shifts left so the right edge lands mBorderPadding inside the screen. With a
            // width of 1024, w 200 and x 900, x becomes 821 and the right edge 1021.
            x -= ((x + w) - (Screen.width / UIManager.Instance.resolutionScale) + mBorderPadding);
        }

        if (y < 0)
        {
            // This sets y to mBorderPadding, keeping the top edge 3 units below the screen edge.
            y += (mBorderPadding - y);
        }
        else if (y + h > Screen.height / UIManager.Instance.resolutionScale)
        {
            // The bottom edge is pulled up the same way, ending mBorderPadding above the screen
            // bottom.
            y -= ((y + h) - Screen.height / UIManager.Instance.resolutionScale + mBorderPadding);
        }

        owner.region.SetRect(new Rect(x, y, w, h));
    }

	/// <summary>
	/// Closes the radial menu
	/// </summary>
    public virtual void Close()
    {
        // The selection is cleared after destroying, so the next menu opened starts with no
        // selected object.
        owner.DestroySelf();
        if (RadialMenuManager.Instance != null)
        {
            // On close of the radial menu we no longer have selected any object and want to reset this
            RadialMenuManager.Instance.selectedObj = null;
        }
    }

	/// <summary>
	/// Deregisters any registered events
	/// </summary>
    private void UnRegisterEvents()
    {
        foreach (EventDelegate del in mRegisteredEvents)
        {
            EventReceiver.UnregisterEvent(del);
        }
        // Clearing the list makes a second call a no-op, so delegates are never unregistered
        // twice.
        mRegisteredEvents.Clear();
    }
	
	/// <summary>
	/// Virtual function to handle setting up callbacks for the menu
	/// </summary>
    public virtual void SetCallBacks()
    {
    }
	
	/// <summary>
	/// Virtual function to handle building the appearance of the menu
	/// </summary>
    public virtual void SetUpInterface()
    {
    }
	
	/// <summary>
	/// Opens the profile window for a the specified player
	/// </summary>
	/// <param name="param">Hashtable containing the player ID</param>
    protected virtual void OpenProfileUI(object param)
    {
    }
	
	/// <summary>
	/// Sends a gift to the specified player
	/// </summary>
	/// <param name="param">Hashtable containing the player ID</param>
    protected virtual void SendGift(object param)
    {
    }
	
	/// <summary>
	/// Called when the radial menu buttons are loaded to update the radial menu item icons
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="treenode">Treenode.</param>
	/// <param name="param">Parameter.</param>
    protected void OnLayoutLoaded(string path, object treenode, object param)
    {
        // The loaded tree is handed straight to UIManager, so a treenode that is not a TreeNode
        // arrives as null.
        UIManager.Instance.SerializeFrom(treenode as TreeNode);
    }
}
