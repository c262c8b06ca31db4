/*
 * Scales each particle animator's force with the rigidbody's speed: force = v0·(1 + speed·k).
 */
using UnityEngine;

public class VelocityParticleController : MonoBehaviour
{
    public ParticleAnimator[] emitters;
    /// <summary>
    /// Base forces captured once in Start, so the scaling never compounds from frame to frame.
    /// </summary>
    protected Vector3[] v0;
    public float k = 0.5f;

    void Start()
    {
        if (emitters != null)
        {
            v0 = new Vector3[emitters.Length];
            for (int i = 0; i < emitters.Length; i++)
            {
                v0[i] = emitters[i].force;
            }

        }
    }

    void FixedUpdate()
    {
        float vel = GetComponent<Rigidbody>().velocity.magnitude;

        if (emitters != null)
        {
            for (int i = 0; i < emitters.Length; i++)
            {
                // Example: a base force of (0,1,0) at speed 10 with k 0.5 gives (0,6,0).
                emitters[i].force = v0[i] + v0[i]*vel*k;
            }
        }
    }
}
