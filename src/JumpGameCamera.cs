using UnityEngine;

[AddComponentMenu("Scripts/Camera/Jump Game Camera")]
public class JumpGameCamera : MonoBehaviour 
{
	/// <summary>
	/// Internal variables
	/// </summary>
	private static JumpGameCamera instance;
	
	/// <summary>
	/// Variables that can be set in the inspector
	/// </summary>
	
	//camera movement smoothness variables
	public Vector3 translationSpeed = new Vector3(2, 2, 2);
	public float rotationSpeed = 2;
	
	//object to follow
	public Transform target;
	/// <summary>
	/// Added to the target position to get the camera destination. TaskCompletedCameraSequence
	/// replaces it for the winning shot.
	/// </summary>
	public Vector3 offset = new Vector3(0, 0.5f, -3.5f);
	
	//start camera in destination position and rotation on game start (prevents bugs where the camera is in some strange position)
	public bool startCameraInPosition = false;
	
	
	//reference to this gameobjects transform component
	private Transform thisTransform;
	
	

	/// <summary>
	/// Properties
	/// </summary>

	//calculate destination position
	private Vector3 destinationPosition
	{
        get{
            // Without a target this points at the origin. LateUpdate returns early then, so it
            // only affects the start snap.
            if (!target) { return Vector3.zero; }

		    return new Vector3(target.position.x + offset.x, target.position.y + offset.y, target.position.z + offset.z);
        }
	}
	//calculate destination rotation
	private Quaternion destinationRotation
	{
		get{
            if (!target) { return Quaternion.identity; }

			// Aims from the current camera position, so the view turns toward the target even
			// while the position still lags.
			return Quaternion.LookRotation(target.position - thisTransform.position, Vector3.up);
		}
	}
	//access to singleton instance
	public static JumpGameCamera Instance
	{
		get{
			return instance;
		}
	}
	
	
	
	/// <summary>
	/// Methods
	/// </summary>
	
	//============================================
	/// <summary>called initially</summary>
	//============================================
	void Start()
	{
		// Instance is set only here, so callers that run before this Start see null.
		instance = this;
		thisTransform = transform;
		
		//if we want to directly put the camera in destination, we do so at this point - this is a good idea if the game starts or has just been loaded
		if (startCameraInPosition) 
		{
			thisTransform.position = destinationPosition;
			thisTransform.rotation = destinationRotation;
		}
	}
	
	//============================================
	/// <summary>called evry frame on object (after updates)</summary>
	//============================================
	void LateUpdate () 
	{
		if (!target) { return; }
		
		//translate on x Axis
		Vector3 newPosition = new Vector3(destinationPosition.x, thisTransform.position.y, thisTransform.position.z);
		thisTransform.position = Vector3.Lerp(thisTransform.position, newPosition, Time.deltaTime * translationSpeed.x);
		
		//translate on y Axis
		newPosition = new Vector3(thisTransform.position.x, destinationPosition.y, thisTransform.position.z);
		thisTransform.position = Vector3.Lerp(thisTransform.position, newPosition, Time.deltaTime * translationSpeed.y);
		
		//translate on z Axis
		newPosition = new Vector3(thisTransform.position.x, thisTransform.position.y, destinationPosition.z);
		thisTransform.position = Vector3.Lerp(thisTransform.position, newPosition, Time.deltaTime * translationSpeed.z);
		
		//make sure you see cool action (watch target) by interpolating in a rotation
		thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, destinationRotation, Time.deltaTime * rotationSpeed);
	}
}
