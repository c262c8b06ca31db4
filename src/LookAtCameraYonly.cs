/*
 * Each frame copies the main camera's whole rotation onto this object.
 */
using UnityEngine;

public class LookAtCameraYonly : MonoBehaviour {

    public Camera cameraToLookAt;

	void Update () 
    {
        transform.rotation = Camera.main.transform.rotation;
	
	}
}
