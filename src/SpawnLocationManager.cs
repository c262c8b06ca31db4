using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where the player appears in the scene being entered: the spawn locations loaded for it, the one
/// chosen (by index or by the name of a port point), and moving the avatar there once the scene
/// has settled.
/// </summary>
public class SpawnLocationManager : MonoBehaviour
{
	private static SpawnLocationManager mInstance;

	public List<GameObject> SpawnRefPoint	= new List<GameObject>();
	public List<Vector3> SpawnRotation		= new List<Vector3>();

	private Vector3 mPreparedLocation		= Vector3.zero;
	private Quaternion mPreparedRotation	= Quaternion.identity;
	private bool mPrepared					= false;

	public static SpawnLocationManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("_SpawnLocationManager");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<SpawnLocationManager>();
			}
			return mInstance;
		}
	}

	void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	/// <summary>
	/// Forgets the locations of the scene left.
	/// </summary>
	public void Reset()
	{
		SpawnRefPoint.Clear();
		SpawnRotation.Clear();
		mPreparedLocation = Vector3.zero;
		mPreparedRotation = Quaternion.identity;
		mPrepared = false;
	}

	/// <summary>
	/// Chooses the spawn location at an index; out of range keeps the last choice.
	/// </summary>
	public Vector3 PrepareSpawn(int index)
	{
		if (index >= 0 && index < SpawnRefPoint.Count && SpawnRefPoint[index] != null)
		{
			mPreparedLocation = SpawnRefPoint[index].transform.position;
			mPreparedRotation = index < SpawnRotation.Count ? Quaternion.Euler(SpawnRotation[index]) : SpawnRefPoint[index].transform.rotation;
			mPrepared = true;
		}
		return mPreparedLocation;
	}

	/// <summary>
	/// Chooses the scene object with this name (a port point) as the spawn location.
	/// </summary>
	public Vector3 PrepareSpawn(string pointName)
	{
		GameObject point = GameObject.Find(pointName);
		if (point != null)
		{
			mPreparedLocation = point.transform.position;
			mPreparedRotation = point.transform.rotation;
			mPrepared = true;
		}
		else
		{
			Debugger.LogError("Spawn point " + pointName + " not found");
		}
		return mPreparedLocation;
	}

	public Vector3 PreparedSpawnLocation()
	{
		return mPreparedLocation;
	}

	public Quaternion PreparedSpawnRotation()
	{
		return mPreparedRotation;
	}

	/// <summary>
	/// Puts the avatar at the chosen location at the end of the frame, after the scene's own
	/// objects have started.
	/// </summary>
	public void DelayedSpawn(GameObject avatar)
	{
		if (avatar == null || !mPrepared)
		{
			return;
		}
		StartCoroutine(Spawn(avatar));
	}

	private IEnumerator Spawn(GameObject avatar)
	{
		yield return null;
		if (avatar != null)
		{
			avatar.transform.position = mPreparedLocation;
			avatar.transform.rotation = mPreparedRotation;
		}
	}
}
