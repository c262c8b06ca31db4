/*
 * Loads a zone's spawn-point prefab once and turns its children into SpawnPoint entries. Callers
 * ask through Load and are called back. Requests made while the download runs are queued, and all
 * of them are answered when it finishes. Later requests are answered at once from Sps.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named group of spawn points kept in one prefab of a zone (its children are the points),
/// loaded when first asked for.
/// </summary>
public class SpawnPointSet
{
	public delegate void SpLoadedCallback(SpawnPointSet set, object param);

	private class Pending
	{
		public SpLoadedCallback callback;
		public object param;
	}

	private List<Pending> mPending = new List<Pending>();

	public string Name { get; private set; }
	public GSFAsset Asset { get; private set; }
	public SpawnPoint[] Sps { get; private set; }

	public SpawnPointSet(GSFAsset asset, string name)
	{
		Asset = asset;
		Name = name;
	}

	public void Load(SpLoadedCallback callback, object param)
	{
		if (Sps != null)
		{
			callback(this, param);
			return;
		}
		Pending pending = new Pending();
		pending.callback = callback;
		pending.param = param;
		mPending.Add(pending);
		// Only the first queued request starts the download; the requests after it wait for the
		// same one.
		if (mPending.Count == 1)
		{
			DownloadManager.LoadAsset(Asset, OnLoaded, typeof(GameObject), null, false);
		}
	}

	private void OnLoaded(string path, object gameObj, object param)
	{
		SpawnPoint[] sps = new SpawnPoint[0];
		if (gameObj is GameObject)
		{
			// The prefab is instantiated so its child transforms can be walked, and the instance
			// is destroyed right after the loop.
			Transform root = (Object.Instantiate(gameObj as GameObject)).transform;
			sps = new SpawnPoint[root.childCount];
			for (int i = 0; i < root.childCount; ++i)
			{
				sps[i] = new SpawnPoint(root.GetChild(i));
			}
			Object.DestroyImmediate(root.gameObject);
		}
		else
		{
			// A failed load still sets Sps to an empty array, so waiting callers are answered and
			// later calls to Load never retry.
			Debugger.LogError("Failed to load spawn points " + Name);
		}
		Sps = sps;
		// The callbacks run from a copy of the queue, which is cleared first, so the list they
		// walk is never changed while they run.
		List<Pending> pending = new List<Pending>(mPending);
		mPending.Clear();
		foreach (Pending p in pending)
		{
			p.callback(this, p.param);
		}
	}
}
