/*
 * Runs the robot's timed attacks as coroutines. Each attack pauses the walk, sends named
 * notifications in a fixed order, waits between steps with Timer, and then resumes walking. Events
 * are broadcast by name, so listeners key on the RobotEventType name or the literal strings. The
 * walk script is found in Start, so the walk methods need Start to have run.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Assertions;

public class MechaNix : MonoBehaviour
{
	const float hitAnimLength = 1;
	const float bombAnimLength = 8.933333f;
	const float bombOffset = 0.5f;
	const float poundAnimLength = 3.8f;
	const float terrainGlowLength = 2;
	const float electrifyTime = 5.5f;
	const float explosionTime = 4.5f;

	/// <summary>
	/// 8.933333 + 4.5 = 13.433333 seconds, which matches the three waits in BombAttack: 8.433333,
	/// then 0.5, then 4.5.
	/// </summary>
	public float bombAttackTime
	{
		get { return bombAnimLength + explosionTime; }
	}

	/// <summary>
	/// 3.8 + 2 + 5.5 = 11.3 seconds, which matches the three waits in GroundPoundAttack.
	/// </summary>
	public float poundAttackTime
	{
		get { return poundAnimLength + terrainGlowLength + electrifyTime; }
	}

	public void TriggerRobotEvent(RobotEventType type)
	{
		NotificationService<bool>.Notify(type.ToString(), true);
	}

	SimpleWalk mWalkScript;

	public void PauseWalk()
	{
		this.mWalkScript.PauseWalk();
        TriggerRobotEvent(RobotEventType.MechaIdle);
	}

	public void ResumeWalk()
	{
		this.mWalkScript.ResumeWalk();
        TriggerRobotEvent(RobotEventType.MechaWalk);
	}

	/// <summary>
	/// Being an iterator, none of its body runs unless it is started as a coroutine.
	/// </summary>
	public IEnumerator BombAttack()
	{
		this.PauseWalk();
		TriggerRobotEvent(RobotEventType.MechaShoot);
		Debug.Log("Before:" + System.DateTime.Now + "Wait time:" + (bombAnimLength - bombOffset));
		// Waits bombAnimLength minus bombOffset, so SpawnBombs fires half a second before the
		// shoot animation ends.
		Timer t = new Timer((int)((bombAnimLength - bombOffset) * 1000));
		while (!t.Elapsed)
		{
			yield return null;
		}
        Debug.Log("After:" + System.DateTime.Now);
		NotificationService<bool>.Notify("SpawnBombs", true);
		t = new Timer((int)(bombOffset * 1000));
		while (!t.Elapsed)
		{
			yield return null;
		}
		TriggerRobotEvent(RobotEventType.MechaIdle);
		t = new Timer((int)(explosionTime * 1000));
		while (!t.Elapsed)
		{
			yield return null;
		}
		this.ResumeWalk();
	}

	public IEnumerator GroundPoundAttack()
	{
		this.PauseWalk();
		NotificationService<bool>.Notify("RayDispenserShieldOn", true);
		NotificationService<bool>.Notify("GroundPoundWarning", true);
		Timer t = new Timer((int)(terrainGlowLength * 1000));
		while (!t.Elapsed)
		{
			yield return null;
		}
		TriggerRobotEvent(RobotEventType.MechaElectrify);
		t = new Timer((int)(poundAnimLength * 1000));
		while (!t.Elapsed)
		{
			yield return null;
		}
		TriggerRobotEvent(RobotEventType.MechaIdle);
		NotificationService<bool>.Notify("ShockAttack", true);
        // The player carries GroundPound only during the electrify window, and it is removed after
        // electrifyTime.
        GroundPound poundScript = PlayerController.Instance.gameObject.AddComponent<GroundPound>();
		t = new Timer((int)(electrifyTime * 1000));
		while (!t.Elapsed)
		{
			yield return null;
		}
        poundScript.enabled = false;
        UnityEngine.Object.Destroy(poundScript);
		this.ResumeWalk();
	}

	public IEnumerator RobotHit()
	{
		this.PauseWalk();
		// Unlike the other attacks, this one waits with WaitForSeconds, which follows Unity's
		// scaled game time.
		yield return new WaitForSeconds(hitAnimLength);
		TriggerRobotEvent(RobotEventType.MechaNixDamage);
		TriggerRobotEvent(RobotEventType.MechaHit);
		this.ResumeWalk();
	}

	void Start()
	{
		mWalkScript = gameObject.GetComponent<SimpleWalk>();
	}
}
