/*
 * Spins this object about its local forward axis by -2 degrees times rotationIndex each physics
 * step; ChangeWindSpeed sets that multiplier.
 */
using UnityEngine;

public class WindRotate : MonoBehaviour
{
    private const float baseRotationSpeed = -2f;

    int rotationIndex = 1;

    public void ChangeWindSpeed(int index) {
        rotationIndex = index;
    }

    void FixedUpdate()
    {

        transform.Rotate(Vector3.forward, baseRotationSpeed * rotationIndex);

    }
}
