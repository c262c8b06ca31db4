/*
 * Swings yaw between -rotateAngle and +rotateAngle degrees on a sine wave, zeroing the other axes.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Misc/Rotate Back And Forth")]
public class RotateBackAndForth : MonoBehaviour {
	public float rotateSpeed = 1f;
	public float rotateAngle = 90f;
	void Update () {
		transform.rotation = Quaternion.Euler(0f, Mathf.Sin(Time.time * rotateSpeed) * rotateAngle, 0f);
	}
}
