using UnityEngine;
using System;

/// <summary>
/// Loads the _SHARED prefab containing the shared camera components
/// </summary>
public class LoadSharedPrefabsCommand : QueueableObject
{	
	private GameObject mSharedObject = null;
	
	public LoadSharedPrefabsCommand()
	{
	}

	public override void Begin()
	{
		// Create a game object for everything to parent into.
		mSharedObject = new GameObject("_SHARED");
		
		// Load shared camera prefab
		DownloadManager.LoadAsset("PlayerCamera.unity3d", -1, OnLoadComplete, typeof(GameObject), mSharedObject);

		// End is called before the asset arrives, so the queue continues while the camera prefab
		// loads in the background.
		End();
	}
	
	/// <summary>
	/// param is the _SHARED root passed to LoadAsset; the instance is parented under it.
	/// </summary>
	private void OnLoadComplete(string path, System.Object gameObj, System.Object param)
	{
		// Do nothing if the command quit leaving the root object null
		if(param == null || gameObj == null)
			return;

		GameObject rootObject = param as GameObject;
		GameObject go = GameObject.Instantiate (gameObj as GameObject);
		if (rootObject == null || go == null)
			{
			return;
		}		
		// Parent it under the root object
		go.transform.parent = rootObject.transform;
	}
}
