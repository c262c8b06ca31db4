/*
 * Switches the camera's behaviour by swapping components on the main camera object. Each Apply
 * method first removes both view scripts, so at most one of them remains.
 */
using System;
using UnityEngine;

public class MarblesCameraManager : MarblesSingleton<MarblesCameraManager>
{
	public MarblesCameraManager ()
	{
	}

	public GameObject GetCameraObject()
	{
		return MarblesSingleton<MarblesGameObjectManager>.Instance.GetMainCameraObject ();
	}

	public void ClearViewScript()
	{
		GameObject go =
			this.GetCameraObject ();
		

		if(go != null)
		{
			MarblesSmoothFollowCamera scriptFollow = go.GetComponent<MarblesSmoothFollowCamera>();
			MarblesBirdViewCamera scriptBirdView = go.GetComponent<MarblesBirdViewCamera>();
			if(scriptFollow != null)
			{
				// DestroyImmediate makes sure the old component is gone before a new one is added
				// in the same frame.
				UnityEngine.Object.DestroyImmediate(scriptFollow);
			}
			if(scriptBirdView != null)
			{
				UnityEngine.Object.DestroyImmediate(scriptBirdView);
			}
		}
	}
	
	public void ApplyBirdViewMode()
	{
		this.ClearViewScript ();

		GameObject go =
			this.GetCameraObject ();
		
		go.AddComponent<MarblesBirdViewCamera> ();
	}

	public void ApplySmoothFollowCamera(Transform t)
	{
		ClearViewScript ();
		
		GameObject go =
			this.GetCameraObject ();
		MarblesSmoothFollowCamera script = go.AddComponent<MarblesSmoothFollowCamera> ();
		// The target is set after AddComponent has already run the follow script's Awake.
		script.target = t;
	}
}
