/*
 * Each physics step, this looks for the player inside a sphere of radius around the bomb and, on a
 * hit, pushes the player away with an impulse. It then turns on the controller's ignoreVelocity
 * for hitDuration seconds. mExploding keeps further hits from firing until RestoreControl clears
 * it, and OnDestroy clears ignoreVelocity if the bomb is removed mid-hit.
 */
using UnityEngine;
using System.Collections;

public class BombExplosion : MonoBehaviour
{
	public float force = 10;
	public float radius = 0.6f;
	public float upwardsModifier = 2;
	public float hitDuration = 1f;

	private Vector3 mPosition;
	private PlayerController mController;
	private bool mExploding;

	private void OnDestroy()
	{
		if (mExploding)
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

		if (this.mExploding)
		{
			return;
		}

		this.mPosition = transform.position;
		Collider[] xs = Physics.OverlapSphere(this.mPosition, radius);
		foreach (Collider x in xs)
		{
			if (x.gameObject == PlayerController.Instance.gameObject)
			{
				this.mExploding = true;
				this.mController.ignoreVelocity = true;
				x.GetComponent<Rigidbody>().AddExplosionForce(this.force, this.mPosition, this.radius, this.upwardsModifier, ForceMode.Impulse);
				StartCoroutine(RestoreControl());
			}
		}
	}

	private IEnumerator RestoreControl()
	{
		// Timer takes milliseconds, so a hitDuration of 1 becomes 1000.
		Timer t = new Timer((int)(this.hitDuration * 1000));
		while (!t.Elapsed)
		{
			yield return null;
		}
		this.mExploding = false;
		mController.ignoreVelocity = false;
	}
}
