/*
 * When the player enters the trigger, launches the LinkedObject on each listed GameObject after
 * mTriggerDelay seconds, then ignores further entries until mRetriggerDelay seconds after that
 * entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Misc/Linking Trigger")]
public class LinkingTrigger : MonoBehaviour {

	public List<GameObject> mObjects = new List<GameObject>();
	
	public float mTriggerDelay = 1.0f;
	public float mRetriggerDelay = 5.0f;
	bool mCanTrigger = false;

	#region Mono Behaviour
	void OnEnable()
	{
		mCanTrigger = true;
	}
	
	void OnTriggerEnter(Collider obj)
	{
		// Clearing mCanTrigger before the coroutines start blocks repeat launches; with the
		// defaults a launch happens at 1 s and re-entry is accepted again from 5 s.
		if(obj.gameObject == PlayerController.Instance.gameObject && mCanTrigger)
		{
			mCanTrigger = false;

			// allow retriggers after a delay
			StartCoroutine(TimeDelay(mRetriggerDelay, "enable"));

			// action after a delay
			StartCoroutine(TimeDelay(mTriggerDelay, "launch"));
		}
	}
	#endregion

	#region Interface
	IEnumerator TimeDelay(float time, string action)
	{
		yield return new WaitForSeconds(time);
		switch(action)
		{
		case "enable":
			mCanTrigger = true;
			break;
		case "launch":
			TriggerLinkedObjects();
			break;
		}
	}
	#endregion

	#region Helpers
	void TriggerLinkedObjects()
	{
		// Listed objects without a LinkedObject are skipped.
		foreach(GameObject obj in mObjects)
		{
			LinkedObject lo = obj.GetComponent<LinkedObject>();
			if(lo != null){
				lo.Launch();
			}
		}
	}
	#endregion
}
