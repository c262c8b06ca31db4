/*
 * Attaches a sparkle effect to a marble. Awake instantiates the sparkle prefab at the marble and
 * names it with MarblesGameObjectManager.sparkMarbleName. Update moves the sparkle to the marble
 * every frame, and OnDestroy finds the sparkle through that manager and destroys it.
 */
using System;
using UnityEngine;

public class MarbleSparkScript : MarblesScript
{
	public Vector3 position;
	/// <summary>
	/// Stays null if loading or instantiation fails, and Update then does nothing.
	/// </summary>
	GameObject sparkObject = null;

	public MarbleSparkScript()
	{
	}
	
	public void Awake()
	{
		UnityEngine.Object sparkPrefab = 
			DownloadManager.LoadFromResources ("Prefabs/MarbleSparklePrefab");
		
		if(sparkPrefab == null)
		{
			UnityEngine.Debug.LogError("MarbleSparkScript: Failed to load MarbleSparklePrefab");
			return;
		}
		
		this.sparkObject =
			UnityEngine.Object.Instantiate(sparkPrefab
			                                   , this.gameObject.transform.position
			                                   , Quaternion.identity) as GameObject;
		
		if(this.sparkObject == null)
		{
			UnityEngine.Debug.LogError("MarbleSparkScript: Failed to instantiate spark object");
			return;		
		}
		
		// The fixed name is what lets OnDestroy find the sparkle through MarblesGameObjectManager
		// instead of this field.
		this.sparkObject.name = MarblesGameObjectManager.sparkMarbleName;
	}

	public void Start()
	{
	}

	public void Update()
	{
		if(this.sparkObject != null)
		{
			this.sparkObject.transform.position = this.gameObject.transform.position;
		}
	}

	public void OnDestroy()
	{
		// The lookup goes through the manager rather than the field, so whatever object the
		// manager returns is destroyed.
		GameObject sparkObject =
			MarblesSingleton<MarblesGameObjectManager>.Instance.GetMarbleSparkleObject();
		
		if(sparkObject != null)
		{
			UnityEngine.Object.DestroyImmediate(sparkObject);
		}
	}	
}
