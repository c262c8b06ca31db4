using UnityEngine;

/// <summary>
/// Follow camera added at the end of the game; it keeps behind the target at a fixed distance and
/// damps height and yaw.
/// </summary>
public class EndGameCamera : MonoBehaviour
{
    /// The target we are following
    public Transform target;
    // The distance in the x-z plane to the target
    public float distance = 10.0f;
    // the height we want the camera to be above the target
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;

    /// <summary>
    /// Extra rotation applied to the target's heading before the yaw is taken.
    /// </summary>
    internal Quaternion bunusRotation = Quaternion.identity;
    /// <summary>
    /// Scales both distance and height; height uses the square, so a zoom of 2 gives 2x distance
    /// and 4x height.
    /// </summary>
    internal float camEndZoom = 1.0f;
    public bool Smooth = true;
    public float transitionSmooth = 2.0f;
    private Vector3 calculatedPosition;

    void Start()
    {
        // Height damping starts from here, so the first frame begins at the camera's current
        // height.
        calculatedPosition = transform.position;
    }

    void LateUpdate()
    {
        // Unity's bool conversion also treats a destroyed target as missing.
        if (!target)
            return;

        // disable rotation and movement
        if (distance == 0)
        {
            transform.position = target.position;
            transform.rotation = target.rotation;
            return;
        }

        // Calculate the current rotation angles
        Vector3 endLocation = calculatedPosition;

        float wantedRotationAngle = (target.rotation * bunusRotation).eulerAngles.y;
        float wantedHeight = target.position.y + (height * camEndZoom * camEndZoom);

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = endLocation.y;

        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        // Convert the angle into a rotation
        Quaternion currentRotation = Quaternion.Euler(0f, currentRotationAngle, 0f);

        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        endLocation = target.position;

        // Example: with a yaw of 0, distance 6.8 and zoom 1, the camera sits 6.8 units along -z
        // from the target.
        endLocation -= currentRotation * Vector3.forward * distance * camEndZoom;

        // Set the height of the camera
        endLocation.y = currentHeight;

        // check for collision
        if (endLocation.y < target.position.y)
        {
            endLocation.y = target.position.y;
        }

        // update the calculated position
        calculatedPosition = endLocation;
        if (!Smooth)
        {
            // Always look at the target
            transform.position = endLocation;
            transform.LookAt(target);
        }
        else
        {
            // Eases toward the computed spot; transitionSmooth 2 at 60 fps moves about 3% of the
            // gap per frame.
            transform.position = Vector3.Lerp(transform.position, endLocation, Time.deltaTime * this.transitionSmooth);
            Quaternion targetRotation = Quaternion.LookRotation(target.position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * this.transitionSmooth);
        }
    }
}
