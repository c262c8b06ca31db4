/*
 * Cannonball behaviour that begins once something else sets isFired. On the next Update it
 * switches the ignitor particles on once. On the first collision while fired, it hides itself and
 * stops the particles. Any terrain contact then starts a slowdown that scales velocity and spin by
 * 0.95 each frame until the squared speed is 5 or less, after which it stops dead.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {

	public bool isFired = false;
	protected bool deccel = false;
    public GameObject ignitor;
    bool firedLastUpdate = false;
    bool isExploded;
	
	// Use this for initialization
	void Start () {
        isExploded = false;
        firedLastUpdate = false;
	}
	
	// Update is called once per frame
	void Update () {

        // firedLastUpdate makes JustFired run only on the first frame after isFired turns true.
        if (!firedLastUpdate && isFired)
        {
            firedLastUpdate = true;
            JustFired();
        }
		
		if(deccel) {
		
			// A squared speed of 5 is a speed of about 2.24; the 0.95 decay is applied per frame,
			// so it depends on frame rate.
			if( gameObject.GetComponent<Rigidbody>().velocity.sqrMagnitude > 5 ) {
			
				gameObject.GetComponent<Rigidbody>().velocity = gameObject.GetComponent<Rigidbody>().velocity * .95f;
				gameObject.GetComponent<Rigidbody>().angularVelocity = gameObject.GetComponent<Rigidbody>().angularVelocity * .95f;
			
			} else {
			
				gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
				gameObject.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);
				deccel = false;
			}
		}
	}
    void ExlodeSelf()
    {
        if (ignitor)
        {
            ignitor.GetComponent<ParticleEmitter>().emit = false;
        }
        gameObject.GetComponent<Renderer>().enabled = false;
    }
    void JustFired()
    {
        if (ignitor)
        {
            ignitor.GetComponent<ParticleEmitter>().emit = true;
        }
    }
	void OnCollisionEnter(Collision collision) {
		if(isFired) {
			
			foreach(ContactPoint contact in collision.contacts) {
				
				//Deccelerate a cannon ball if it  hits a dead utrat
				if(contact.otherCollider.gameObject.layer == RaycastLayer.Terrain) {
				
					deccel = true;
				}

                    // isExploded makes the hide and the particle stop happen once, although every
                    // contact point of every later collision still runs this loop.
                    if (!isExploded)
                    {
                        ExlodeSelf();
                    }
                    isExploded = true;
			}
		}
	}
}
