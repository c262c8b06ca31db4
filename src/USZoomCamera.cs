using UnityEngine;

/// <summary>
/// A click zooms the active camera as the mouse wheel does, by Zoom notches (positive: in).
/// </summary>
public class USZoomCamera : UIScript
{
    public float zoom = 1f;

    public override void OnMouseClick( KeyCode key, Vector2 pos )
    {
        if ( CameraController.Instance != null && CameraController.Instance.activeCamera != null )
        {
            CameraController.Instance.activeCamera.OnMouseScroll( zoom );
        }
    }

    public override void OnSerializeFrom( TreeNode node )
    {
        if ( node.TagIs( "Zoom" ) )
        {
            zoom = node.AsFloat();
        }
    }
}
