using UnityEngine;

public class LaunchPlate : MonoBehaviour {
	
	/// <summary>
	/// Public Variables
	/// </summary>
	
	//force direction (taken from the up vector on awake), force and force mode
	public Vector3 forceDirection;
	public float force = 50;
	public ForceMode forceMode = ForceMode.Impulse;	
	//false means 2d
	public bool is3d = false;


	void Awake()
	{
		// Overwrites any inspector value with the plate's up axis at Awake. Rotating the plate
		// later does not change the direction.
		forceDirection = gameObject.transform.up;
	}
	
	//============================================
	/// <summary>Called when another collider goes inside this trigger zone</summary>
	//============================================
	void OnTriggerEnter(Collider other)
	{
		//only interested in rigidbodies
		if (other.GetComponent<Rigidbody>() != null) 
		{
			//set the velocity directly if 3D
			if(is3d)
			{ 
				if (!other.GetComponent<Rigidbody>().isKinematic)
				{
                    // Sets the speed directly, regardless of mass. For example, force 50 gives 50
                    // units/s along the plate's up axis. Kinematic bodies are left alone.
                    other.GetComponent<Rigidbody>().velocity = forceDirection * force;
				}
			}
			//zero out the velocity and apply the force for 2D
			else
			{ 
				if (!other.GetComponent<Rigidbody>().isKinematic)
				{
                    // The old velocity is cleared first so each launch starts from rest. The force
                    // is added even to kinematic bodies.
                    other.GetComponent<Rigidbody>().velocity = Vector3.zero;
				}
                other.GetComponent<Rigidbody>().AddForce(forceDirection * force, forceMode);
			}
		}
	}
	
	
}
