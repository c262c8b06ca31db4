/*
 * Each physics step, moves any collider staying in this trigger by the set speed times the frame
 * time. A CharacterController is moved with SimpleMove along this object's axes; any other object
 * is shifted along its own local axes.
 */
using UnityEngine;


[RequireComponent(typeof(Collider))]
public class ConveyorBelt : MonoBehaviour
{
	
	/// <summary>
	/// Public Variables
	/// </summary>
	public int zSpeed;
	public int ySpeed;
	public int xSpeed = 1;
	
	
	
	
	
	/// <summary>
	/// Internal Methods
	/// </summary>
	
	//============================================
	/// <summary>called when another collider stays in this trigger</summary>
	//============================================
	void OnTriggerStay(Collider other)
	{       
		float vX = Time.deltaTime * xSpeed;
	    float vY = Time.deltaTime * ySpeed;
	    float vZ = Time.deltaTime * zSpeed;
		
        // SimpleMove expects a speed per second, hence the factor 50: xSpeed 1 at a step of 0.02
        // gives 0.02 * 50 = 1.
        if (other is CharacterController)
        {
            (other as CharacterController).SimpleMove(transform.TransformDirection(new Vector3(vX * 50, vY * 50, vZ * 50)));
        }
        else
        {
			
            other.transform.Translate(vX, vY, vZ, Space.Self);
        }
       
		
	}
}
