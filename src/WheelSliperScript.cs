/*
 * Makes the car skid: StartScript cuts the wheel friction stiffness and applies random sideways,
 * braking and yaw impulses. EndScript and RestoreWheels return the stiffness to the values read
 * from the first wheel in Start. Only stiffness is remembered; each call installs the fixed curve
 * shape below on every wheel.
 */
using UnityEngine;

public class WheelSliperScript : LDScript
{
    public GameObject Car;
    /// <summary>
    /// Multipliers on the original stiffness; a side factor of 0.0001 leaves almost no sideways
    /// grip.
    /// </summary>
    public float SlipForwFactor = 0.1f;
    public float SlipSideFactor = 0.0001f;
    public float EffectForceFactor = 0.3f;
    public float EffectTorqFactor = 1f;
    float mForwardFrictionFactor;
    float mSidewayFrictionFactor;

    WheelCollider mWheelCollider;

    void Start()
    {
        WheelCollider[] wheels = Car.GetComponentsInChildren<WheelCollider>();
        if (wheels.Length > 0)
        {
            mForwardFrictionFactor = wheels[0].forwardFriction.stiffness;
            mSidewayFrictionFactor = wheels[0].sidewaysFriction.stiffness;
        }
    }

    /// <summary>
    /// Applies scaled stiffness to the forward and sideways friction of every child WheelCollider.
    /// </summary>
    void mSetSleeperLevel(float sleepFFactor, float sleepSFactor)
    {
        WheelCollider[] wheels = Car.GetComponentsInChildren<WheelCollider>();
        WheelFrictionCurve wheelFrictionCurve;

        wheelFrictionCurve = new WheelFrictionCurve();
        wheelFrictionCurve.extremumSlip = 1.0f;
        wheelFrictionCurve.extremumValue = 20000;
        wheelFrictionCurve.asymptoteSlip = 2.0f;
        wheelFrictionCurve.asymptoteValue = 10000;
        wheelFrictionCurve.stiffness = mForwardFrictionFactor * sleepFFactor;
        foreach (WheelCollider wheel in wheels)
        {
            wheel.forwardFriction = wheelFrictionCurve;
        }

        // WheelFrictionCurve is a struct, so changing it after the first loop does not alter the
        // forward curves already assigned.
        wheelFrictionCurve.stiffness = mSidewayFrictionFactor * sleepSFactor;
        foreach (WheelCollider wheel in wheels)
        {
            wheel.sidewaysFriction = wheelFrictionCurve;
        }
    }

    public override void StartScript()
    {
        mSetSleeperLevel(SlipForwFactor, SlipSideFactor);

        // Impulse sideways with a random sign, sized to the speed. Example: speed 20 with
        // EffectForceFactor 0.3 gives a magnitude of 6.
        Vector3 v = Car.transform.right * Car.GetComponent<Rigidbody>().velocity.magnitude
                        * (Random.value > 0.5f ? 1 : -1)
                        * EffectForceFactor;

        // Removes an equal amount of momentum along the travel direction, so part of the speed is
        // redirected sideways rather than added. At zero speed both impulses are zero.
        Car.GetComponent<Rigidbody>().AddForce(-Car.GetComponent<Rigidbody>().velocity.normalized*v.magnitude, ForceMode.Impulse);

        Car.GetComponent<Rigidbody>().AddForce(
            v,
            ForceMode.Impulse);

        // Yaw kick about the car's up axis, scaled by speed, with a sign chosen independently of
        // the sideways push.
        Car.GetComponent<Rigidbody>().AddTorque(
            Car.transform.up * Car.GetComponent<Rigidbody>().velocity.magnitude
                        * (Random.value > 0.5f ? 1 : -1)
                        * EffectTorqFactor,
            ForceMode.Impulse);
    }

    public override void EndScript()
    {
        RestoreWheels();
    }

    public void RestoreWheels()
    {
        mSetSleeperLevel(1.0f, 1.0f);
    }
}
