/*
 * Drives the rock monster's animations and turning. Each attack coroutine raises monster event
 * notifications, waits on Timers and returns the monster to idle. Update turns a child animation
 * object toward whatever target an attack last set. A stare attack petrifies the local player and
 * syncs the action when that player stands in the chosen attack zone; a scream attack announces a
 * mirror break.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RockMonster : MonoBehaviour
{
	// Timed events
	private const float hitLength = 2.08f;
	private const float stareLength = 2.14f;
	private const float stareWarningLength = 5f;
	private const float screamLength = 3.2f;
	private const float turnSpeed = 0.5f;
	
	private RockMonsterStareAttack[] mAttackOptions;
	private GameObject rotateBase;
	private Transform mLookat;
	private Transform mRotateFrom;
	
	public RockMonsterStareAttack[] stareAttackOptions 
	{
		get { return mAttackOptions; }
	}
	
	public float screamAttackTime
	{
		get { return screamLength; }
	}
	
	public void TriggerMonsterEvent(RockMonsterEvent type)
	{
		// The notification name is the enum member's name, such as CelineIdle.
		NotificationService<bool>.Notify(type.ToString(), true);
	}
	
	/// <summary>
	/// The index is a position in the options array, which Start sorts by attackIndex.
	/// </summary>
	public IEnumerator StareAttack(int index)
	{
		NotificationService<bool>.Notify(mAttackOptions[index].attackWarningEventName, true);
		
		mLookat = mAttackOptions[index].lookAtTarget;
		
		Timer t = new Timer(5000);
		while (!t.Elapsed)
			yield return null;
		
		TriggerMonsterEvent(RockMonsterEvent.CelineStare);
		t = new Timer(2140);
		while (!t.Elapsed)
			yield return null;
		
		if (mAttackOptions[index].playerInside)
		{
			MultiplayerQuest quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
			if (quest.participants[ClientManager.Instance.player.oid].participantState != ParticipantState.Petrified)
			{
				quest.participants[ClientManager.Instance.player.oid].ChangeState(ParticipantState.Petrified, quest);
				SyncManager.Instance.SyncActionNotify(
					quest.playerQuestId,
					null,
					null, 
	 				"Petrify",
					null,
					null,
					null,
					true,
					false);
			}
		}
		
		TriggerMonsterEvent(RockMonsterEvent.CelineIdle);
		yield break;
	}
	
	public IEnumerator ScreamAttack(LDMultiStageTrigger mirror)
	{
		// Remove(0, 6) drops the first six characters, so a script name such as Mirror2 gives the
		// suffix 2, which is announced as MirrorBreak2.
		string index = mirror.scriptName.Remove(0, 6);
		mLookat = mirror.gameObject.transform;
		
		TriggerMonsterEvent(RockMonsterEvent.CelineScream);
		
		Timer t = new Timer(3200);
		while (!t.Elapsed)
			yield return null;
		
		NotificationService<bool>.Notify("MirrorBreak" + index, true);
		
		TriggerMonsterEvent(RockMonsterEvent.CelineIdle);
		yield break;
	}
	
	public IEnumerator MonsterHit()
	{
		TriggerMonsterEvent(RockMonsterEvent.CelineHit);
		
		Timer t = new Timer(2080);
		while (!t.Elapsed)
			yield return null;
		
		TriggerMonsterEvent(RockMonsterEvent.CelineIdle);
		yield break;
	}
	
	void Start()
	{
		// Sorting by attackIndex makes array positions follow the configured indices rather than
		// scene order.
		mAttackOptions = (FindObjectsOfType(typeof(RockMonsterStareAttack)) as RockMonsterStareAttack[]).OrderBy(o => o.attackIndex).ToArray();
		
		try
		{
			// If no child has an Animation, the call yields null and .gameObject throws, so the
			// error is logged and rotateBase stays null, which makes Update return at once.
			rotateBase = gameObject.GetComponentInChildren<Animation>().gameObject;	
		}
		catch
		{
			Debugger.LogError("ROCK MONSTER MISSING ANIMATION");
		}
		
	}
	
	void Update()
	{
		if (rotateBase == null) return;
		
		if (mLookat != null)
		{
			Vector3 newRotation = transform.rotation.eulerAngles;
			// Only the yaw is replaced, while x and z keep the monster's current angles; because
			// mLookat is cleared afterwards, each target set by an attack starts a single tween.
			newRotation.y = Quaternion.LookRotation(mLookat.position - transform.position).eulerAngles.y;
			Hashtable rotate = new Hashtable();
			rotate.Add("rotation", newRotation);
			rotate.Add("time", turnSpeed);
			iTween.RotateTo(rotateBase, rotate);
			mLookat = null;
		}
	}
}
