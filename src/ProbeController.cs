using UnityEngine;

public class ProbeController : MonoBehaviour {
	public float moveSpeed; // in meters/sec
	public float antiGravity;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        float hVel = Input.GetAxis("Vertical");
        float vVel = Input.GetAxis("Horizontal");
         // The Vertical axis drives Y and Horizontal drives X; Z stays 0 to keep the probe in its
         // plane.
         GetComponent<Rigidbody>().velocity = new Vector3(vVel * moveSpeed, hVel *moveSpeed, 0);
	}
	
	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag == "Scroller") {
			Debug.Log("Dead");
			// Reaches ProbeDied on this object and its parents.
			SendMessageUpwards("ProbeDied");
		}
	}
}
