using UnityEngine;

/// <summary>
/// The zone of a mob quest: entering it (the player's collider) queues StartMobQuest, which finds
/// or creates the quest of templateHierarchy and makes it active; leaving it tells the quest
/// manager the player left the task area. inProgress keeps a second start from being queued while
/// one runs; questLocked (the quest is locked for the player) stops further starts.
/// </summary>
public class LDMultiplayerQuest : LDScript
{
	public string templateHierarchy = string.Empty;

	public Mobquest quest;
	public bool inProgress = false;
	public bool entered = false;
	public bool questLocked = false;

	public override void StartScript()
	{
		Enter();
	}

	public override void EndScript()
	{
		Leave();
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (IsPlayer(collider))
		{
			Enter();
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if (IsPlayer(collider))
		{
			Leave();
		}
	}

	private bool IsPlayer(Collider collider)
	{
		return PlayerController.Instance != null && collider != null && collider.gameObject == PlayerController.Instance.gameObject;
	}

	private void Enter()
	{
		entered = true;
		if (inProgress || questLocked)
		{
			return;
		}
		inProgress = quest == null;
		GamePlayQueue.Instance.AddToGamePlayQueue(new StartMobQuest(this));
	}

	private void Leave()
	{
		entered = false;
		if (quest != null)
		{
			QuestManager.Instance.OnLeftTaskArea(quest);
		}
	}
}
