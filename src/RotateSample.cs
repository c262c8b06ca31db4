/*
 * Starts a linear iTween rotation about z that repeats forever, turning rotateDirection every
 * rotationTime seconds.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour
{
	public float rotationTime;
	public float rotateDirection;

	// Use this for initialization
	void Start()
	{
		iTween.RotateBy(this.gameObject, iTween.Hash("z", rotateDirection, "easeType", "linear", "time", rotationTime, "loopType", "loop", "delay", .0));
	}
}
