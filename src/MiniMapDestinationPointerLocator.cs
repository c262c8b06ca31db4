/*
 * Finds the minimap frame widget and places a destination marker widget on screen. A zero vector
 * from the position overload means no placement, and the marker is hidden.
 */
using UnityEngine;

internal class MiniMapDestinationPointerLocator {
	
	private UISkin mSkin;
    private UIFace mFace;
	private UIWidget mMiniMapMaskWidget;
	
	public MiniMapDestinationPointerLocator() {
	}
	
	public UIWidget miniMapMaskWidget{
		get{ return mMiniMapMaskWidget; }
	}
	
	/// <summary>
	/// Caches the default skin and returns false, with a warning, if the UI manager has none.
	/// </summary>
	public bool CreateTexture() {
        mSkin = UIManager.Instance.defaultSkin;
        if (mSkin == null) {
            Debug.LogWarning("MiniMapDestinationPointerLocator.CreateTexture WARNING MainWS_Texture is not found");
            return false;
        }
		
        return true;
	}

    /// <summary>
    /// The frame lookup is cached after the first success; if the widget is missing this returns
    /// true, and if it is invisible it returns false. Otherwise the frame counts as hidden when its
    /// left edge is at or past Screen.width times centerFrameRec.width plus padding.x. For example,
    /// 1000 × 0.75 + 10 puts that threshold at 760.
    /// </summary>
    public bool MiniMapFrameHidden() {
        if (mMiniMapMaskWidget == null) {
            mMiniMapMaskWidget = UIManager.Instance.root.FindWidget("MiniMapFrame") as UISubPicture;
            if (mMiniMapMaskWidget == null) {
                Debug.LogError("MiniMapDestinationPointerLocator.CreateTexture ERROR MiniMapFrame widget is not found");
                return true;
            }
        }
		
        if (!mMiniMapMaskWidget.visible) {
            return false;
        }

        return mMiniMapMaskWidget.region.rect.xMin >= Screen.width * UIManager.Instance.centerFrameRec.width + UIManager.Instance.padding.x;
    }
    
    /// <summary>
    /// Only the marker's position changes; it keeps its own width and height.
    /// </summary>
    public bool CorrectDestinationMarker(Vector3 userMarkerPos, Vector3 destinationPos, UIWidget marker, float extension) {
        Vector2 vec = CorrectDestinationMarker(userMarkerPos, destinationPos, extension);
        if (vec != Vector2.zero) {
            marker.relativeRect = new Rect(vec.x, vec.y, marker.relativeRect.width, marker.relativeRect.height);
			marker.visible = true;
            return true;
        }

		marker.visible = false;
		return false;
	}

    public Vector2 CorrectDestinationMarker(Vector3 userMarkerPos, Vector3 destinationPos, float extension) {
        return Vector2.zero;
	}
}
