/*
 * A click clears the current placement state and resets the camera, but only while editing or
 * decorating a room with a decoration camera active. It destroys one BuilderMovableObject if one
 * is found, closes an open radial menu and drops the dragged and selected objects. It then resets
 * the decoration camera and the controller, and runs one camera update.
 */
using UnityEngine;
using static UnityEngine.Object;

public class USResetCamera : UIScript
{
    public override void OnMouseClick( KeyCode key, Vector2 pos )
    {
        CameraScript activeCam = CameraController.Instance.activeCamera;
        
        // In any other edit mode, or with another camera type, the click does nothing.
        if ( BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom || BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Decorate )
        {
            if ( activeCam is DecorationCamera )
            {

                //destroy any builder movable object
                BuilderMovableObject movableObject = FindObjectOfType( typeof( BuilderMovableObject ) ) as BuilderMovableObject;
                if ( movableObject != null )
                {
                    Destroy( movableObject );
                }

                //clear radial menu wheelies
                if ( RadialMenuManager.Instance.activeMenu != null )
                {
                    RadialMenuManager.Instance.activeMenu.Close();
                }

                if ( RadialMenuManager.Instance.draggingObject != null )
                {
                    RadialMenuManager.Instance.draggingObject = null;
                }

                if ( RadialMenuManager.Instance.selectedObj != null )
                {
                    RadialMenuManager.Instance.selectedObj = null;
                }

                DecorationCamera decorationCamera = CameraController.Instance.activeCamera as DecorationCamera;
                // The camera's own reset runs before the controller reset, and DoUpdate runs once
                // after both.
                decorationCamera.Reset(false);

                CameraController.Instance.ResetCamera();

                decorationCamera.DoUpdate();
            }
        }
    }
}
