/*
 * While Active and the left button is held in EditRoom or None mode, attaches a mover to the
 * recorded moving object and starts its interaction. The plain or snapping mover is chosen by the
 * builder's interaction mode. A press while the decoration camera is moving returns early and
 * leaves the state Active, so it tries again next frame; any other press in those modes
 * deactivates the state.
 */
using UnityEngine;

public class MouseStateDrag : MouseState
{
    private bool wasDown = false;

    public MouseStateDrag(CreateRadialTypeFunc createRadialType)
        : base(createRadialType)
    {

    }

    public override void Update()
    {
        if (!Active)
        {
            return;
        }

        if (Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
        {
            wasDown = true;
            if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom ||
                BuilderOptions.Instance.editMode == BuilderOptions.EditMode.None)
            {
                DecorationCamera decorationCamera = BuilderOptions.Instance.editorCamera.GetComponent<DecorationCamera>();
                if (decorationCamera && decorationCamera.isMovingCamera)
                {
                    return;
                }

                // Only clickable objects that are not builder pieces, decorations or paper
                // materials can be dragged.
                if (movingObject != null && movingObject.GetComponent<Properties>() != null
                    && movingObject.GetComponent<Properties>().clickable == true
                    && movingObject.GetComponent<BuilderPiece>() == null
                    && movingObject.GetComponent<USDecoration>() == null
                    && movingObject.GetComponent<PaperMaterial>() == null)
                {
                    // The drag starts within 50 units of the object's screen point, or when the
                    // object under the mouse has the same name. The distance is 3D and includes
                    // the object's depth: at screen (400,300) with depth 10 and the cursor at
                    // (430,330), it is about 43.6.
                    if (Vector3.Distance(CameraManager.Instance.activeCamera.WorldToScreenPoint(movingObject.transform.position), Input.mousePosition) < 50.0f ||
                        (gameObjectUnderMouse != null && gameObjectUnderMouse.name.Equals(movingObject.name)))
                    {
                        if (BuilderOptions.Instance.mode == BuilderOptions.InteractionMode.Normal)
                        {
                            // An existing mover is left alone rather than restarted.
                            if (movingObject.GetComponent<BuilderMovableObject>() == null)
                            {
                                movingObject.AddComponent<BuilderMovableObject>();
                                movingObject.GetComponent<BuilderMovableObject>().StartInteraction();
                            }
                        }
                        else if (BuilderOptions.Instance.mode == BuilderOptions.InteractionMode.Snapping)
                        {
                            if (movingObject.GetComponent<BuilderMovableObjectSnap>() == null)
                            {
                                movingObject.AddComponent<BuilderMovableObjectSnap>();
                                movingObject.GetComponent<BuilderMovableObjectSnap>().StartInteraction();
                            }
                        }
                    }
                }
                gameObjectUnderMouse = null;
                Active = false;
            }
        }
        else if (wasDown)
        {
            wasDown = false;
        }


    }
}
