using UnityEngine;

/// <summary>
/// The crystal backpack a player wears in the space race: crystals picked up fill it (up to
/// MAX_ITEMS) and depositing or falling off empties it. On the local player it drives the HUD's
/// crystal count; on another player it follows that player's level-up and empty notifications.
/// </summary>
public class CosmicBackpack : MonoBehaviour
{
	public const int MAX_ITEMS = 5;

	public int numItems = 0;

	private long mOwnerId = 0;

	void Start()
	{
		SyncMoveController syncPlayer = null;
		for (Transform t = transform; t != null && syncPlayer == null; t = t.parent)
		{
			syncPlayer = t.GetComponent<SyncMoveController>();
		}
		if (syncPlayer != null && syncPlayer.oid != null)
		{
			mOwnerId = syncPlayer.oid.ToLong();
			NotificationService<bool>.AddListener("CosmicBackPackLevelUp" + mOwnerId, OnOtherPlayerLevelUp);
			NotificationService<bool>.AddListener("BackpackEmpty" + mOwnerId, OnOtherPlayerEmpty);
		}
	}

	void OnDestroy()
	{
		if (mOwnerId != 0)
		{
			NotificationService<bool>.RemoveListener("CosmicBackPackLevelUp" + mOwnerId, OnOtherPlayerLevelUp);
			NotificationService<bool>.RemoveListener("BackpackEmpty" + mOwnerId, OnOtherPlayerEmpty);
		}
	}

	public bool IsBackPackFull()
	{
		return numItems >= MAX_ITEMS;
	}

	/// <summary>
	/// One more crystal (the collected item's id) goes in, unless the pack is full.
	/// </summary>
	public void LevelUp(GSFOID crystalId)
	{
		if (!IsBackPackFull())
		{
			numItems++;
		}
		UpdateHUD();
	}

	/// <summary>
	/// Empties the pack, on a deposit (lost false) or when the player falls off and loses the
	/// crystals (lost true); either way the count starts again from zero.
	/// </summary>
	public void Empty(bool lost)
	{
		numItems = 0;
		UpdateHUD();
	}

	private void OnOtherPlayerLevelUp(bool levelUp)
	{
		if (!IsBackPackFull())
		{
			numItems++;
		}
	}

	private void OnOtherPlayerEmpty(bool empty)
	{
		numItems = 0;
	}

	private void UpdateHUD()
	{
		if (mOwnerId == 0 && HUDManager.Instance != null)
		{
			HUDManager.Instance.SetCrystalNumberActive(numItems);
		}
	}
}
