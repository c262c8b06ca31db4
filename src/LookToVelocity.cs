using UnityEngine;

/**
 * Rotates this transform relativ to its parent to the velocity.
 * This can be usefull for example for making a jumping character look where he is 
 * heading.
 * The lookX, lookY and lookZ can be used to indicate which axis will be taken into 
 * account. For example creating a cylinder which is always pointing somewhere it 
 * will fly next with lookX set to false.
 * 
 */
public class LookToVelocity : MonoBehaviour {

	public Rigidbody observedRigidbody;
	
	public bool lookX = false;
	public bool lookY = false;
	public bool lookZ = false;
	
	public Vector3 modifier = Vector3.one;
	
	public float velocityThreshhold = 0.0f;
	
	public bool smoothRotationChange = false;
	public float smoothTime;
	public bool ResetDirection = false;
	
	 private Vector3 resultingVelocity;

	void Start () {
		if (!observedRigidbody){
			Debug.LogError("LookToVelocity needs a rigidbody assigned to work. Please assign one in the inspector.");
		}
	}
	
	void LateUpdate () {
		if (!observedRigidbody)
		{
			return;
		}
		
		// Keeps last frame's direction for reuse when the current velocity is zero and
		// ResetDirection is off.
		Vector3 curVelocity = resultingVelocity;
		
		resultingVelocity = Vector3.zero;
		
		if (lookX)
		{
			resultingVelocity.x = observedRigidbody.velocity.x;
		}
		
		if (lookY)
		{
			resultingVelocity.y = observedRigidbody.velocity.y;
		}
		
		if (lookZ)
		{
			resultingVelocity.z = observedRigidbody.velocity.z;
		}
		
		// Tested before modifier scaling. For example, threshold 1 and velocity (0.6, 0.6, 0),
		// length about 0.85, count as still.
		if (resultingVelocity.magnitude < velocityThreshhold)
		{
			resultingVelocity = Vector3.zero;
		}
		
		// modifier can flip or weight axes; a zero component removes that axis from the look
		// direction.
		resultingVelocity = Vector3.Scale(resultingVelocity, modifier);
		
		
		// With ResetDirection on, a zero velocity turns back to identity.
		Quaternion desiredRotation = Quaternion.identity;
		if (resultingVelocity != Vector3.zero)
		{
			desiredRotation = Quaternion.LookRotation(resultingVelocity);
		}
		else if (!ResetDirection)
		{
			resultingVelocity = curVelocity;
			if (curVelocity == Vector3.zero)
			{
				desiredRotation = Quaternion.identity;
			}
			else
			{
				desiredRotation = Quaternion.LookRotation(curVelocity);	
			}
		}
		
		// With smoothRotationChange on, smoothTime is a rate multiplied by deltaTime, so larger
		// values turn faster; with it off the rotation is set at once.
		transform.rotation = smoothRotationChange ? Quaternion.Lerp(transform.rotation, desiredRotation, smoothTime * Time.deltaTime) : desiredRotation;
	}
}
