using UnityEngine;

/// <summary>
/// A store object standing for an NPC's shop (a stall, a counter): running it opens the store of
/// its NPC (controller). The cursor shows it as a shop while the player is within its trigger's
/// distance.
/// </summary>
public class LDNPCStoreObject : LDScript
{
	public NPCController controller;

	public override void StartScript()
	{
		if (controller != null)
		{
			controller.OpenNPCStore(false);
		}
		goToNextScript();
	}

	public override void EndScript()
	{
	}
}
