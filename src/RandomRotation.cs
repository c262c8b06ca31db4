using UnityEngine;

public class RandomRotation : MonoBehaviour {
	private float rot;
	// Use this for initialization
	void Start () {
		// The integer overload gives a whole angle from 0 to 359, applied around Z only.
		rot = Random.Range(0,360);
		transform.eulerAngles = new Vector3(0, 0, rot);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
