/*
 * Added to the player during a ground-pound attack. Whenever the player is grounded and playerSafe
 * is false, it throws the player off the ground with an explosion impulse from a slightly random
 * point.
 */
using UnityEngine;

public class GroundPound : MonoBehaviour
{
	public float force = 2;
	public float upwardsModifier = 0.5f;
	public float randomModifier = 3;
	public bool pounding;
	public float radius;

	PlayerController mController;
    /// <summary>
    /// Static, so it is shared by every instance and holds across attacks until some code resets
    /// it.
    /// </summary>
    public static bool playerSafe = false;

	private void Start()
	{
		mController = PlayerController.Instance;
	}

	private void OnDestroy()
	{
		if (mController != null)
		{
			mController.ignoreVelocity = false;
		}
	}

    private void FixedUpdate()
	{
        if (mController != null && mController.isGrounded && !playerSafe)
        { 
            this.pounding = true;
        }

		if (!this.pounding)
		{
			return;
		}

		// insideUnitCircle lies within radius 1, so with randomModifier 3 the explosion point
		// lands up to 3 units away horizontally.
		Vector2 circle = UnityEngine.Random.insideUnitCircle;
		Vector3 v = new Vector3(circle.x, 0, circle.y);
		Vector3 position = this.transform.position + v * this.randomModifier;
		this.mController.ignoreVelocity = true;
		GetComponent<Rigidbody>().AddExplosionForce(this.force, position, this.radius, this.upwardsModifier, ForceMode.Impulse);
		this.pounding = false;

	}

	/// <summary>
	/// Any new collision hands velocity control back to the controller.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		mController.ignoreVelocity = false;
	}
}
