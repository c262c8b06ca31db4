/*
 * Spins this object every frame at a random speed about an axis chosen once in Start; locked axes
 * keep their Inspector values.
 */
using UnityEngine;

public class RandomRotator : MonoBehaviour {
	public Vector3 rotationAxis;
	public float speed;
	public bool lockXaxis;
	public bool lockYaxis;
	public bool lockZaxis;
		
	private int randomizer;
	private bool rotate;
	
	// Use this for initialization
	void Start () {
		Randomizer();
	}

	// Update is called once per frame
	void Update () {
		if (rotate){
		transform.Rotate(rotationAxis * Time.deltaTime * speed);
		}
	}
	void Randomizer(){
		if (!lockZaxis){
		rotationAxis.z = Random.Range(-1,1);
		}
		if (!lockYaxis){
		rotationAxis.y = Random.Range(-1,1);
		}
		if (!lockXaxis){
		rotationAxis.x = Random.Range(-1,1);	
		}
		// Replaces any Inspector speed with a whole number from 10 to 99, because this integer
		// overload excludes its maximum.
		speed = Random.Range(10,100);
		Debug.Log(rotationAxis);
		rotate = true;
	}
}
