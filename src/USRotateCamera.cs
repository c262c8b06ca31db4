/*
 * Turns mouse input on its widget into camera rotation. A drag rotates the active decoration or
 * orbit camera continuously, while a click (a release with no drag movement) snaps the camera's
 * rotation instead. The wasDragging flag links the two handlers, so the button release that ends a
 * drag is used up without also snapping.
 */
using UnityEngine;
public class USRotateCamera : UIScript
{
    /// <summary>
    /// Set by any drag movement and cleared on the next button release, so that release is not also
    /// treated as a click.
    /// </summary>
    private bool wasDragging = false;
    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        if (isDown)
        {
            return;
        }
        if (wasDragging)
        {
            wasDragging = false;
            return;
        }

        CameraScript activeCamera = CameraController.Instance.activeCamera;
        // Snapping needs both the edit mode and the camera type to match; a mismatch, such as
        // Builder mode with a decoration camera, does nothing.
        if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Builder && activeCamera is OrbitCamera)
        {
            OrbitCamera orbitCamera = activeCamera as OrbitCamera;
            orbitCamera.RotateSnap();
        }
        else if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom
            || BuilderOptions.Instance.editMode == BuilderOptions.EditMode.None)
        {
            // This is the case where decorating is in room mode
            if (activeCamera is DecorationCamera)
            {
                DecorationCamera decorationCamera = activeCamera as DecorationCamera;
                decorationCamera.RotateSnap();
                decorationCamera.DoUpdate();
            }
        }
    }

    public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {

        if (!dragging)
            return;

        wasDragging = true;
        // wasDragging is already set at this point, so even a drag with no active camera stops the
        // next release from snapping.
        if(CameraController.Instance == null || CameraController.Instance.activeCamera == null)
        {
			return;
		}

        if (CameraController.Instance.activeCamera is DecorationCamera)
        {
            // Rotate
            DecorationCamera DecoCamera = CameraController.Instance.activeCamera as DecorationCamera;
            // The new angle is the camera's current rotateAngle plus delta.x negated and scaled by
            // rotateSensitivity; the pitch below uses delta.y with the same sensitivity but
            // without the negation.
            DecoCamera.RotateAround(Vector3.up, DecoCamera.rotateAngle + delta.x * -DecoCamera.rotateSensitivity);

            // Pitch up/down
            DecoCamera.AddPitch(delta.y * DecoCamera.rotateSensitivity);
        }
        else if (CameraController.Instance.activeCamera is OrbitCamera)
        {
            OrbitCamera orbitCamera = CameraController.Instance.activeCamera as OrbitCamera;
            // Orbit cameras take the negated horizontal delta at a fixed scale of 5, so a delta.x
            // of 2 rotates by -10, and they get no pitch change.
            orbitCamera.RotateAround(Vector3.up, delta.x * -5f);
        }
    }
}
