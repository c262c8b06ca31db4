/*
 * Keeps a list of the marble names currently in play and answers queries about them by looking up
 * each name with GameObject.Find on every call. Reset spawns normal marbles and then bomb marbles
 * from prefabs at random positions and records their names; RemoveMarble drops a name and destroys
 * the object. A marble counts as "normal" when it carries a MarbleScript component, and it counts
 * as moving when its rigidbody velocity is nonzero. GenerateSparkMarble moves the single
 * MarbleSparkScript onto the normal marble furthest from player 1. Because every lookup goes by
 * name, marble names must be unique in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarbleManager : MarblesSingleton<MarbleManager>
{
	/// <summary>
	/// The names are the only record kept. A name whose object has already been destroyed is
	/// skipped by the null checks in the queries.
	/// </summary>
	List<string> mMarbleNames = new List<string>();

	public MarbleManager ()
	{
	}

	public int marbleCount {
		get {
			return this.mMarbleNames.Count;
		}
	}

	public List<string> marbleNames {
		get {
			// Returns the live list, not a copy, so any caller that adds or removes names changes
			// the manager's state; RemoveMarble itself goes through this property.
			return this.mMarbleNames;
		}
	}

	
	public void OnStart()
	{
	}

	public void OnUpdate()
	{
	}

	/// <summary>
	/// Returns the first listed marble, in list order, that carries a MarblesArrowScript, or null
	/// if none does.
	/// </summary>
	public GameObject GetGameObjectAttachedArrowScript()
	{
		foreach (string marbleName in mMarbleNames) {

						GameObject gameObject = GameObject.Find (marbleName);
						if (gameObject != null) {
								MarblesArrowScript script = gameObject.GetComponent<MarblesArrowScript> ();
								if (script != null) {
										return gameObject;
								}
						}
				}

		return null;
	}

	
	/// <summary>
	/// Determines whether the given marble is moving.
	/// </summary>
	/// <returns><c>true</c> if the given marble is moving; otherwise, <c>false</c>.</returns>
	public bool IsMarbleMoving(GameObject go)
	{
		if (go == null) {
			return false;		
		}
		
		Rigidbody rigidbody = go.GetComponent<Rigidbody>();
		// Exact comparison with zero: any nonzero velocity, however small, counts as moving.
		if (rigidbody.velocity != Vector3.zero) {
			return true;		
		}
		
		return false;
	}
	
	public bool IsAnyMarbleMoving()
	{
		foreach(string marbleName in mMarbleNames)
		{
			GameObject go = GameObject.Find(marbleName);
			if((go != null) && IsMarbleMoving(go))
			{
				return true;
			}
		}
		
		return false;
	}
	
	public GameObject GetMovingNormalMarble()
	{
		foreach(string marbleName in mMarbleNames)
		{
			GameObject go = GameObject.Find(marbleName);
			if((go != null) && MarblesSingleton<MarbleManager>.Instance.IsNormalMarble(go) && IsMarbleMoving(go))
			{
				return go;
			}
		}
		
		return null;
	}
	
	public void RemoveMarble(GameObject marble)
	{
		if (marble == null) {
			return;		
		}
		
		// List.Remove drops only the first matching name. Destroy takes effect at the end of the
		// frame, but the name is already gone, so list-based queries stop seeing the marble at
		// once.
		this.marbleNames.Remove (marble.name);
		UnityEngine.Object.Destroy (marble);
	}

	public bool IsNormalMarble(GameObject go)
	{
		if (go == null) {
			return false;		
		}
		
		if(go != null)
		{
			MarbleScript script = go.GetComponent<MarbleScript>();
			if(script != null)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public int GetNormalMarbleCount()
	{
		int count = 0;
		foreach(string marbleName in mMarbleNames)
		{
			GameObject go = GameObject.Find(marbleName);
			if(go != null)
			{
				if(IsNormalMarble(go))
				{
					count++;
				}
			}
			
		}
		
		return count;
	}

	public GameObject GetFurthestNormalMarble(Vector3 position)
	{
		GameObject target = null;
		// Starting at 0 means a marble sitting exactly at the given position is never chosen; with
		// no normal marbles the result is null.
		float maxDistance = 0;
		
		foreach(string marbleName in MarblesSingleton<MarbleManager>.Instance.marbleNames)
		{
			GameObject candidate = GameObject.Find(marbleName);
			// IsNormalMarble returns false for null, so names whose objects are gone are skipped
			// before their transform is read.
			if(MarblesSingleton<MarbleManager>.Instance.IsNormalMarble(candidate))
			{
				float distance = (position - candidate.transform.position).magnitude;
				if(distance > maxDistance)
				{
					target = candidate;
					maxDistance = distance;
				}
			}
		}
		
		return target;
	}
	
	
	public GameObject GetNearestNormalMarble(Vector3 position)
	{
		GameObject target = null;
		// Sentinel distance: with candidates at 3 and 5 units, the first pass sets 3 and the
		// second fails the check, so the marble at 3 is returned.
		float maxDistance = 9999999f;
		
		foreach(string marbleName in MarblesSingleton<MarbleManager>.Instance.marbleNames)
		{
			GameObject candidate = GameObject.Find(marbleName);
			if(MarblesSingleton<MarbleManager>.Instance.IsNormalMarble(candidate))
			{
				float distance = (position - candidate.transform.position).magnitude;
				if(distance < maxDistance)
				{
					target = candidate;
					maxDistance = distance;
				}
			}
		}
		
		return target;
	}



	public void Reset()
	{
		MarblesGameSettingScript scriptSetting = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript();
		if(scriptSetting == null)
		{
			UnityEngine.Debug.LogError("MarblesManager: MarblesMainMonoBehavior not found");
			return;
		}

		// The list is cleared only after the settings check passes, so missing settings leave the
		// old list untouched.
		mMarbleNames.Clear();
		
		UnityEngine.Object marblePrefab = DownloadManager.LoadFromResources (scriptSetting.marblePrefab);
		if (marblePrefab == null) {
			UnityEngine.Debug.LogError ("MarblesManager: Failed to load marble prefab");
			return;		
		}
		for(int i=0 ; i<scriptSetting.maxNumberOfMarbles ; i++)
		{
			// {0:00} pads to two digits: i = 3 gives MarbleStyle03, and i = 12 gives
			// MarbleStyle12.
			string name = string.Format("MarbleStyle{0:00}", i);

			GameObject old = GameObject.Find(name);
			if(old != null)
			{
				// Destroy is deferred to the end of the frame, so the old object still exists
				// while its replacement is created.
				UnityEngine.Object.Destroy(old);
			}

			if(marblePrefab != null)
			{
				GameObject go =
				UnityEngine.Object.Instantiate(marblePrefab
											   , MarblesSingleton<MarblesHelperManager>.Instance.GenerateMarbleRandomPosition()
											   , UnityEngine.Quaternion.identity) as GameObject;
				go.name = name;
				// Each new instance starts at rest with its renderer visible, whatever state the
				// prefab is in.
				go.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				go.GetComponent<Rigidbody>().velocity = Vector3.zero;
				go.GetComponent<Renderer>().enabled = true;

				// Names are appended in creation order, normal marbles first and then bombs, and
				// the first-match queries follow that order.
				mMarbleNames.Add(name);
			}
		}

		UnityEngine.Object bombMarblePrefab = DownloadManager.LoadFromResources (scriptSetting.bombMarblePrefab);
		if (bombMarblePrefab == null) {
			UnityEngine.Debug.LogError ("MarblesManager: Failed to load bomb marble prefab");
			// Returning here leaves the normal marbles spawned but no bomb marbles.
			return;		
		}

		for(int i=0 ; i<scriptSetting.maxNumberOfBombMarbles ; i++)
		{
			string name = string.Format("BombMarble{0:00}", i);	
			
			GameObject old = GameObject.Find(name);
			if(old != null)
			{
				UnityEngine.Object.DestroyObject(old);
			}

			if(marblePrefab != null)
			{
				GameObject go =
				UnityEngine.Object.Instantiate(bombMarblePrefab
										   , MarblesSingleton<MarblesHelperManager>.Instance.GenerateMarbleRandomPosition()
										   , UnityEngine.Quaternion.identity) as GameObject;
				go.name = name;
				go.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				go.GetComponent<Rigidbody>().velocity = Vector3.zero;
				go.GetComponent<Renderer>().enabled = true;

				mMarbleNames.Add(name);
			}

		}
	}

	/// <summary>
	/// Returns the first normal marble in list order that has a component of type T, or null.
	/// </summary>
	public GameObject GetNormalMarbleWithScript<T>() where T : MarblesScript
	{
		foreach(string marbleName in MarblesSingleton<MarbleManager>.Instance.marbleNames)
		{
			GameObject candidate = GameObject.Find(marbleName);
			if(MarblesSingleton<MarbleManager>.Instance.IsNormalMarble(candidate))
			{
				T resultScript = candidate.GetComponent<T>();
				if(resultScript != null)
				{
					return candidate;
				}
			}
		}
		
		return null;
	}

	public void GenerateSparkMarble()
	{
		// remove old one
		GameObject oldGO = 
			MarblesSingleton<MarbleManager>.Instance.GetNormalMarbleWithScript<MarbleSparkScript>();
		if(oldGO != null)
		{
			// Only the component is removed, so the marble stays in play. DestroyImmediate runs
			// MarbleSparkScript.OnDestroy at once, which removes the sparkle object before a new
			// one is created.
			GameObject.DestroyImmediate(oldGO.GetComponent<MarbleSparkScript>());
		}

		// add new one
		GameObject playerObject = 
			MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer1GameObject();

		if(playerObject != null)
		{
			GameObject marble = 
				MarblesSingleton<MarbleManager>.Instance.GetFurthestNormalMarble(playerObject.transform.position);
			if(marble != null)
			{
				// AddComponent runs the new script's Awake, which spawns the sparkle effect at
				// this marble.
				marble.AddComponent<MarbleSparkScript>();
			}
		}



	}
}
