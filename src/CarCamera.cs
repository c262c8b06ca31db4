/*
 * Places the camera behind and above the target each frame, easing its yaw and height toward the
 * target's and keeping it at least groundHeight above the terrain under the camera. When something
 * on colliderLayers lies between target and camera, it moves the camera in front of it. The camera
 * then either snaps to that point or eases toward it. The eased but unobstructed position is kept
 * in calculatedPosition, so height easing continues from it rather than from the corrected or
 * smoothed transform. A distance of zero puts the camera exactly on the target's pose.
 */
using UnityEngine;

public class CarCamera : MonoBehaviour
{
	public Transform target;
	
	public float distance = 10.0f;
	public float height = 5.0f;
	public float groundHeight = 3f;

	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	/// <summary>
	/// Multiplied onto the target rotation to offset the yaw the camera trails; while it is not
	/// identity, the terrain clamp is skipped.
	/// </summary>
	internal Quaternion bunusRotation = Quaternion.identity;
	/// <summary>
	/// Scales distance linearly and height quadratically: 0.5 gives half the distance and a quarter
	/// of the height.
	/// </summary>
	internal float	   camEndZoom = 1f;
	
	public LayerMask colliderLayers = RaycastLayer.cameraCollisionMask;

	public bool Smooth = true;
	public float transitionSmooth = 2;

	/// <summary>
	/// Height easing starts here each frame, so the raycast correction and the transform lerp never
	/// feed back into it.
	/// </summary>
	private Vector3 calculatedPosition;

	void Start()
	{
		calculatedPosition = transform.position;
		// SampleHeight is relative to the terrain's origin, so this world y is added to each
		// sample.
		mTerrainHeight = Terrain.activeTerrain.transform.position.y;
	}

	private float mTerrainHeight;

	void LateUpdate ()
	{
		if (!target || MiniGameManager.Instance.IsPaused)
			return;
		
		if (distance == 0f)
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
			return;
		}
		
		Vector3	position = this.calculatedPosition;
		
		var wantedRotationAngle = (target.rotation * bunusRotation).eulerAngles.y;
		var wantedHeight = target.position.y + (height * camEndZoom * camEndZoom);

		// Sampled under the camera's current position, not under the target.
		var terrainHeight = Terrain.activeTerrain.SampleHeight(transform.position) + mTerrainHeight;

		// Example: target y 10, height 5, zoom 1 gives 15; terrain at 13 and groundHeight 3 leave
		// a gap of 2 < 3, so wanted becomes 16.
		if ((wantedHeight - terrainHeight) < groundHeight && this.bunusRotation == Quaternion.identity)
			wantedHeight = terrainHeight + groundHeight;

		var currentRotationAngle = transform.eulerAngles.y;
		var currentHeight = position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		
		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		var currentRotation = Quaternion.Euler (0f, currentRotationAngle, 0f);
		
		position = target.position;
		// Only the eased yaw is used, so the camera sits level behind the target whatever its
		// pitch or roll.
		position -= currentRotation * Vector3.forward * distance * camEndZoom;
		
		// Set the height of the camera
		position.y = currentHeight;

		//respect target y
		if (position.y < this.target.position.y)
			position.y = this.target.position.y;

		calculatedPosition = position;
		
		position = RaycastCheck(position);

		if (!Smooth)
		{
			transform.position = position;
			transform.LookAt(target);
		}
		else
		{
			// The lerp factor is per frame; at 60 fps with transitionSmooth 2 the camera covers
			// about 3% of the remaining gap each frame.
			transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * transitionSmooth);
			var wantedRotation = Quaternion.LookRotation(target.position - transform.position, Vector3.up);
			transform.rotation = Quaternion.Lerp(transform.rotation, wantedRotation, Time.deltaTime * transitionSmooth);
		}
	}
	
	/// <summary>
	/// Casts from the target toward the candidate position with a slightly longer ray, but only
	/// hits nearer than the camera pull it in.
	/// </summary>
	Vector3 RaycastCheck(Vector3 position)
	{
		var direction = position - target.position;
		var distance = (target.position - position).magnitude;
		if (distance <= 0)
			return position;
		
		RaycastHit hitInfo;
		if (Physics.Raycast(target.position, direction, out hitInfo, distance * 1.2f + 0.1f, colliderLayers))
		{
			if (hitInfo.distance < distance)
			{
				// The camera stops 0.1 short of the hit, on the target's side of the obstacle.
				position = hitInfo.point - 0.1f * direction.normalized;
			}
		}
		
		return position;
	}
	
	/// <summary>
	/// Editor view of the same test from the current transform: a cross at the hit, plus a red line
	/// from the target to the hit when it blocks the camera.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		var position = transform.position;
		
		var direction = (position - target.position).normalized;
		var distance = (target.position - position).magnitude;
		
		RaycastHit hitInfo;
		if (distance > 0 && Physics.Raycast(target.position, direction, out hitInfo, distance * 1.2f, colliderLayers))
		{
			Gizmos.DrawRay(hitInfo.point - Vector3.up * 0.5f, Vector3.up);
			Gizmos.DrawRay(hitInfo.point - Vector3.left * 0.5f, Vector3.left);
			Gizmos.DrawRay(hitInfo.point - Vector3.forward * 0.5f, Vector3.forward);
			if (hitInfo.distance < distance)
			{
				Gizmos.DrawRay(hitInfo.point, direction * distance * 0.2f);
				Gizmos.color = Color.red;
				Gizmos.DrawLine(target.position, hitInfo.point);
			}
			else
			{
				Gizmos.DrawRay(target.position, direction * distance * 1.2f);
			}
		}
		else
		{
			Gizmos.DrawRay(target.position, direction * distance * 1.2f);
		}
	}
}
