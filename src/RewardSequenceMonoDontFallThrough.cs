/*
 * Stops a falling physics object from passing through terrain. Each physics step it casts a ray
 * along its velocity, as long as the distance it may cover in that step. On a terrain hit it sits
 * on the highest hit point and its Rigidbody is removed.
 */
using UnityEngine;

public class RewardSequenceMonoDontFallThrough : MonoBehaviour
{
	private Vector3 lastVelocity = Vector3.zero;

	void Awake()
	{
		gameObject.layer = RaycastLayer.Spawned;
	}

	void FixedUpdate()
	{
		if(GetComponent<Rigidbody>() == null)
			return;
		
		Ray r = new Ray(transform.position, GetComponent<Rigidbody>().velocity);
		
		// Example: speed 10, dt 0.02 and acceleration magnitude 9.8 give a ray length of 0.2 +
		// 0.196 = 0.396.
		Vector3 acceleration = (GetComponent<Rigidbody>().velocity - lastVelocity)/Time.deltaTime;
		lastVelocity = GetComponent<Rigidbody>().velocity;
		
		float estimatedRayLength = GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime + acceleration.magnitude * Time.deltaTime;
		
		RaycastHit[] hits = Physics.RaycastAll(r, estimatedRayLength);
		
		bool foundNewPos = false;
		float oldHigh = Mathf.NegativeInfinity;
		
		foreach (RaycastHit hit in hits)
		{
			if (hit.collider != null && hit.collider.gameObject.layer == RaycastLayer.Terrain)
			{
				// Found new Pos
				if (oldHigh < hit.point.y)
				{
					// Raised by half its local Y scale so that it rests on the hit point; the
					// collider becomes a trigger.
					transform.position = new Vector3(transform.position.x, hit.point.y + transform.localScale.y/2f, transform.position.z);
					
					GetComponent<SphereCollider>().isTrigger = true;
					
					foundNewPos = true;
					oldHigh = hit.point.y;
				}
			}
		}
		
		if (foundNewPos)
		{
			// Removing the Rigidbody ends physics movement, and the check at the top makes later
			// steps return early.
			DestroyImmediate(GetComponent<Rigidbody>());
		}
	}
}
