using System;
using System.Collections.Generic;

/// <summary>
/// One step of a LoadQueue. The queue calls Begin; the step calls End when it is done or Failed
/// when it cannot go on, which tells its queue (by the queue's name) to start the next step or to
/// cancel.
/// </summary>
public abstract class QueueableObject : BaseLoadCommand
{
	public bool lastInQueue;

	public string queueName;

	public LoadQueue parent;

	public abstract void Begin();

	protected void End()
	{
		NotificationService<QueueableObject>.Notify(LoadQueue.CommandEvent + queueName, this);
	}

	protected void Failed()
	{
		NotificationService<QueueableObject>.Notify(LoadQueue.CommandFailedEvent + queueName, this);
	}

	protected void LoadAssetMap(Dictionary<string, List<GSFAsset>> assetMap, AssetMapLoadedCallback callback, bool isPersistent, bool skipPrefabs)
	{
		AssetDownloadManager.LoadAssetMap(assetMap, callback, isPersistent, skipPrefabs);
	}

	// The engine's object functions, which steps call as their own

	protected static UnityEngine.Object[] FindObjectsOfType(Type type)
	{
		return UnityEngine.Object.FindObjectsOfType(type);
	}

	protected static UnityEngine.Object FindObjectOfType(Type type)
	{
		return UnityEngine.Object.FindObjectOfType(type);
	}

	protected static void Destroy(UnityEngine.Object obj)
	{
		UnityEngine.Object.Destroy(obj);
	}
}
