using UnityEngine;

/// <summary>
/// This object needs a trigger on it to function, when used as a 2d jumppad set z to 0 and freeze constraint 
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class JumpPadTrigger : MonoBehaviour
{
	
	public Vector3 force;
	
	public AudioClip sound;

	public ForceMode force_mode = ForceMode.Impulse;
	
	//============================================
	/// <summary>called when another collider stays in this trigger</summary>
	//============================================
	void OnTriggerStay(Collider col)
	{
		// Runs every physics step the body stays inside, so the force is added again and the sound
		// restarts each time. force is given in the pad's local axes.
		if (col.GetComponent<Rigidbody>())
		{	
	        if (GetComponent<AudioSource>().clip != sound)
	        {
	            GetComponent<AudioSource>().clip = sound;
	        }
	        GetComponent<AudioSource>().Play();

        	col.GetComponent<Rigidbody>().AddForce(transform.TransformDirection(force), force_mode);
		}
	}

}
