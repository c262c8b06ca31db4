/*
 * Applies the owner's fixed offset to the active camera every frame while the left mouse button is
 * down and the owner holds both mouse focus and hover. The builder's camera control mode decides
 * whether the offset pans or rotates the camera. Orbit cameras respond only in Builder edit mode,
 * and decoration cameras only in EditRoom or Decorate mode, each with its own scaling. The offset
 * is saved to and loaded from the "Offset" serialized node.
 */
using UnityEngine;
using static UnityEngine.Object;

public class USOffsetCamera : UIScript
{
	public Vector2 offset = Vector3.zero;
    
	public override void OnUpdate( bool dimensionsChanged )
	{
		KeyCode keyPost = KeyCode.Mouse0;
		
		bool b = false;
		
        b = Mouse.Instance.IsButtonDown(keyPost);
		
        if(!b)
            return;

        if(UIManager.Instance.mouseFocusWidget != owner)
            return;

        if(UIManager.Instance.mouseHoverWidget != owner)
            return;

        CameraScript activeCam = null;

        // With no camera controller or no active camera the frame is skipped.
        if ( CameraController.Instance != null && CameraController.Instance.activeCamera != null )
        {
            activeCam = CameraController.Instance.activeCamera;
        }
        else
        {
            return;
        }
        
        // Any OrbitCameraTarget on the selected maze piece is removed before the camera moves, on
        // every frame that reaches this point.
        if(BuilderOptions.selectedMazePiece != null && BuilderOptions.selectedMazePiece.GetComponent<OrbitCameraTarget>() != null)
        {
            Destroy(BuilderOptions.selectedMazePiece.GetComponent<OrbitCameraTarget>());
        }
		
        if( BuilderOptions.Instance.cameraControlMode == BuilderOptions.CameraControlMode.Pan )
        {
            if( BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Builder && activeCam is OrbitCamera )
            {
                OrbitCamera orbitCamera = (OrbitCamera)activeCam;
                // For example, an offset of (10, 0) pans an orbit camera by (0.5, 0), while a
                // decoration camera gets (0.2, 0).
                orbitCamera.Pan( offset / 20.0f );
            }
            else if ( BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom || BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Decorate )
            {
                if ( activeCam is DecorationCamera )
                {
                    DecorationCamera decoCam = (DecorationCamera)activeCam;
                    decoCam.Pan( offset / 50.0f ); //match the builder mode pan scale.
                }
            }
        }
        else if ( BuilderOptions.Instance.cameraControlMode == BuilderOptions.CameraControlMode.CameraRotate )
        {
            if( BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Builder && activeCam is OrbitCamera )
            {
                OrbitCamera orbitCamera = (OrbitCamera)activeCam;
                // Rotation passes the offset to orbit cameras unscaled.
                orbitCamera.Rotate( offset );
            }
            else if ( BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom || BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Decorate )
            {
                if ( activeCam is DecorationCamera )
                {
                    //Decorate room mode needs to be a little faster scaled
                    DecorationCamera decoCam = (DecorationCamera)activeCam;
                    decoCam.Rotate( offset * 1.5f );
                }
            }
        }
    }

    public override void OnSerializeTo( TreeNode node )
    {
        node.AddChild( "Offset", offset );
    }

    public override void OnSerializeFrom( TreeNode node )
    {
        if ( node.TagIs( "Offset" ) )
        {
            // Only a node tagged "Offset" changes the field; other tags are ignored.
            offset = node.AsVector2();
        }
    }
}
