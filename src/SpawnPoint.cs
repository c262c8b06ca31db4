using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One place where a quest item, a Nix or the player can appear: its position and rotation, the
/// objects standing on it, and, for a point synced with the server, the ids of the items still to
/// spawn there.
/// </summary>
public class SpawnPoint
{
	public Vector3 position;
	public Quaternion rotation;
	public bool synced						= false;
	public ArrayList attachedObjects		= new ArrayList();
	public Queue<string> respawnItems		= new Queue<string>();

	public SpawnPoint(Transform transform) : this(transform.position, transform.rotation)
	{
	}

	public SpawnPoint(Vector3 position, Quaternion rotation)
	{
		this.position = position;
		this.rotation = rotation;
	}

	public bool IsOccupied()
	{
		return attachedObjects.Count > 0;
	}

	/// <summary>
	/// The id of the next item to spawn here, or null.
	/// </summary>
	public string CheckNext()
	{
		return respawnItems.Count > 0 ? respawnItems.Peek() : null;
	}

	public void RemoveNext()
	{
		if (respawnItems.Count > 0)
		{
			respawnItems.Dequeue();
		}
	}

	public void DetachObject(GameObject obj)
	{
		attachedObjects.Remove(obj);
		NotificationService<SpawnPoint>.Notify("SpawnObjectDetached", this);
	}

	/// <summary>
	/// Puts a copy of the quest's item here, under the quest's spawned-object root, named after the
	/// next item id (synced) or the item's own id.
	/// </summary>
	public void SpawnNext(QuestBase quest, GSFOID itemId, MicrogameType microgameType, MicrogameConfiguration microgameConfig)
	{
		GameObject asset;
		if (quest == null || itemId == null || !quest.itemAssets.TryGetValue(itemId, out asset) || asset == null)
		{
			Debugger.LogError("No asset to spawn for " + itemId);
			return;
		}
		string name = itemId.ToLong().ToString();
		if (synced)
		{
			if (respawnItems.Count == 0)
			{
				return;
			}
			name = respawnItems.Dequeue();
		}
		GameObject item = Object.Instantiate(asset, position, rotation);
		item.name = name;
		if (quest.spawnedObjectRoot != null)
		{
			item.transform.parent = quest.spawnedObjectRoot.transform;
		}
		attachedObjects.Add(item);
	}
}
