/*
 * Swings the object back and forth around its start position along movementOffset. It uses
 * Rigidbody.MovePosition in physics steps when a Rigidbody exists, and otherwise sets the
 * transform each frame.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
	private void Start()
	{
		this.mPos = this.transform.position;
	}

	private void Update()
	{
		if (this.timeDuration > 0f && this.GetComponent<Rigidbody>() == null)
		{
			// A full swing takes 2π times timeDuration seconds, about 6.28 at the default of 1.
			this.transform.position = this.mPos + this.movementOffset * Mathf.Sin(Time.time / this.timeDuration);
		}
	}

	private void FixedUpdate()
	{
		if (this.timeDuration > 0f && this.GetComponent<Rigidbody>() != null)
		{
			base.GetComponent<Rigidbody>().MovePosition(this.mPos + this.movementOffset * Mathf.Sin(Time.fixedTime / this.timeDuration));
		}
	}

	private Vector3 mPos;

	public Vector3 movementOffset = Vector3.up;

	public float timeDuration = 1f;
}
