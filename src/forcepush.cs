/*
 * Each physics step, this checks whether the player is within radius of this object. If so, it
 * pushes the player straight away from it once. It then sets ignoreVelocity for hitDuration
 * seconds, and mPushing blocks new pushes until RestoreControl clears it.
 */
using UnityEngine;
using System.Collections;

public class ForcePush : MonoBehaviour
{
	public float force = 500;
	public float hitDuration = 1f;
	public float radius = 1;

	private ForceMode mode;
	private Vector3 mPosition;
	private PlayerController mController;
	private bool mPushing;

	private void OnDestroy()
	{
		if (mPushing)
		{
			mController.ignoreVelocity = false;
		}
	}

	private void FixedUpdate()
	{
		this.mController = PlayerController.Instance;
		if (this.mController == null)
		{
			return;
		}

		if (this.mPushing)
		{
			return;
		}

		// Distance is measured between the two transform origins.
		if ((this.mController.transform.position - this.gameObject.transform.position).magnitude <= this.radius)  
		{
			this.mPushing = true;
			this.mController.ignoreVelocity = true;
			// The push direction is the unit vector from this object to the player, scaled by
			// force.
			this.mController.GetComponent<Rigidbody>().AddForce((this.mController.transform.position - this.gameObject.transform.position).normalized * this.force, this.mode);
			StartCoroutine(RestoreControl());
		}
	}

	private IEnumerator RestoreControl()
	{
		// hitDuration is in seconds and Timer takes milliseconds.
		Timer t = new Timer((int)(this.hitDuration * 1000));
		while (!t.Elapsed)
		{
			yield return null;
		}
		this.mPushing = false;
		this.mController.ignoreVelocity = false;
	}
}
