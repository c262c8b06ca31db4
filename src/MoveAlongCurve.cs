/*
 * Moves the object each frame along a quadratic Bezier curve from start, bent toward middle, to
 * end, then removes this component.
 */
using UnityEngine;

public class MoveAlongCurve : MonoBehaviour
{
    private float curveTime;
    private Vector3 start;
    private Vector3 end;
    private Vector3 middle;
    private float speed=1;
    public void Init(Vector3 start, Vector3 end, Vector3 middle, float speed)
    {
        this.start = start;
        this.end = end;
        this.middle = middle;
        this.speed=speed;
    }
    void LateUpdate()
    {
        // With speed 2, one second is reached after half a second.
        curveTime += Time.deltaTime*speed;
        if (curveTime >= 1)
        {
            // Only this component is removed, so the object stays at the last frame's position,
            // short of end.
            Destroy(gameObject.GetComponent<MoveAlongCurve>());
            return;
        }
        // The weights always sum to 1; at curveTime 0.5 they are 0.25, 0.5 and 0.25.
        float a = Mathf.Pow(1- curveTime, 2);
        float b = 2 * curveTime * (1 - curveTime);
        float c = Mathf.Pow(curveTime, 2);
        float X = a * start.x + b * middle.x + c * end.x;
        float Y = a * start.y + b * middle.y + c * end.y;
        float Z = a * start.z + b * middle.z + c * end.z;
        transform.position = new Vector3(X, Y, Z);
    }
}
