/*
 * When added to the main camera, Start places it straight overhead at height 67, pitched 90
 * degrees to look down.
 */
using UnityEngine;

public class MarblesBirdViewCamera : MarblesScript {

	public MarblesBirdViewCamera()
	{
		
	}
	
	public void Start() 
	{
		GameObject go =
						MarblesSingleton<MarblesCameraManager>.Instance.GetCameraObject();
		if(go != null)
		{
			go.transform.position = new Vector3(0, 67, 0);
			go.transform.eulerAngles = new Vector3(90, 0, 0);
		}
	}

	public void Update () 
	{

	}
}
