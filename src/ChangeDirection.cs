/*
 * Reverses the parent's MovingObject whenever any collider enters this trigger.
 */
using UnityEngine;

public class ChangeDirection : MonoBehaviour {

	private MovingObject m;
	
	void Awake () {
		m = transform.parent.GetComponent<MovingObject>();
	}
	void OnTriggerEnter () {
		m.ReverseDirection ();
	}
}
