/*
 * While a collider stays in the trigger, it is moved along the normalized direction by force units
 * per second, in this object's local space.
 */
using UnityEngine;

public class ConstantForceTriggered : MonoBehaviour
{
	public float force = 1;
	public Vector3 direction = Vector3.right; 
	public bool onlyPlayer = true;

	private void OnTriggerStay(Collider other)
	{
		this.direction.Normalize();

		if (onlyPlayer && PlayerController.Instance != null && other != PlayerController.Instance.GetComponent<Collider>())
		{
			return;
		}
			
		other.transform.Translate(this.direction * Time.deltaTime * this.force, transform);
	}
}
