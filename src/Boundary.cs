/*
 * Keeps the starting y and z and copies only the followed transform's x each frame.
 */
using UnityEngine;

public class Boundary : MonoBehaviour 
{
  public Transform follow;
  
  private Vector3 followPosition;
  
	void Awake () 
  {
    followPosition = transform.position;
	}
	
	void Update () 
  {
    followPosition.x = follow.position.x;
    transform.position = followPosition;
	}
}
