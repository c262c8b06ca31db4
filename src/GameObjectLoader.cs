/*
 * Requests an asset load from the constructor and, when the download manager calls back, clones
 * the loaded prefab at the stored position and rotation and renames the clone.
 */
using UnityEngine;

public class GameObjectLoader{
	
	/// <summary>
	/// The path-and-name constructor leaves these position and rotation defaults in place.
	/// </summary>
	private Vector3 position = new Vector3(48,1,43);
	private Quaternion rotation = Quaternion.identity;
	private string instantiatedName = "Default Game Object Name";
	
	public GameObjectLoader(string path, string gameObjName){

		instantiatedName = gameObjName;
		
		DownloadManager.LoadAsset(path, OnLoadComplete, typeof(GameObject));
	}
	
	public GameObjectLoader(string path, Vector3 pos, Quaternion rot, string gameObjName){
		
		position = pos;
		rotation = rot;
		instantiatedName = gameObjName;

		DownloadManager.LoadAsset(path, OnLoadComplete, typeof(GameObject));
	}

	
	public void OnLoadComplete(string path, object gameObject, object param)
	{		
			// Position, rotation and name are read here, when the callback fires.
			GameObject mInstantiatedPrefab = GameObject.Instantiate( (gameObject as GameObject), position, rotation);
			mInstantiatedPrefab.name = instantiatedName;
	}
}
