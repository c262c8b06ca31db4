/*
 * Turns a visual wheel to match its WheelCollider: it yaws by the scaled steer angle and spins by
 * rpm, or by the CarController's tankRotationSpeed when that is nonzero. Each Update undoes the
 * previous frame's added rotation before applying the new one.
 */
using UnityEngine;

public class WheelTurner : MonoBehaviour
{
    float angle = 0;
    public WheelCollider wheel;
    /// <summary>
    /// Rotation added in the last Update; it is removed first so the mesh's own base rotation is
    /// kept.
    /// </summary>
    private Quaternion wheelRotation = Quaternion.identity;
    private float dir = 1;

    CarController cc;
    public float angleCoef = 0.3f;

    void Start()
    {
        
    }

    void Awake()
    {
        if (!wheel)
        {
            wheel = transform.parent.GetComponent<WheelCollider>();

        }

        // Walks up from this transform to find the nearest CarController on itself or an ancestor.
        for (Transform t = transform; t != null && cc == null; t = t.parent)
        {
            cc = t.GetComponent<CarController>();
        }

        // Case-sensitive check for a lowercase "r" anywhere in the parent's name.
        if (cc != null && transform.parent.name.Contains("r"))
        {
            dir = -1;
        }
    }

    void Update()
    {
        transform.localRotation *= Quaternion.Inverse(wheelRotation);

        if (cc == null || cc.tankRotationSpeed == 0)
        {
            // Degrees per frame from rpm: 60 rpm with a deltaTime of 0.02 adds 7.2°.
            angle += Time.deltaTime * (wheel.rpm / 60) * 360;
        }
        else
        {
            // Added once per frame without deltaTime scaling.
            angle += dir*cc.tankRotationSpeed;
        }

        // The steer yaw is applied before the spin about the local back axis, so the wheel spins
        // about its own steered axle.
        wheelRotation = Quaternion.AngleAxis(wheel.steerAngle * angleCoef, Vector3.up)
            * Quaternion.AngleAxis(angle, Vector3.back);

        transform.localRotation *= wheelRotation;
    }
}
