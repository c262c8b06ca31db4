/*
 * Polls the listed LinkedObjects each frame and records the order in which they report a hit. In
 * unordered mode the sequence is done once every one has been hit; in ordered mode the hit order
 * must match the list, compared by object name, and any mismatch clears all hits. Neither check
 * runs while mSequenceAnimation is set.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Misc/Sequence Listener")]
public class SequenceListener : MonoBehaviour 
{
	public bool mOrderedSequence = false;
	public bool mSequenceAnimation = false;
	
	public List<GameObject> mSequenceOfObjects = new List<GameObject>();
	List<GameObject> mTriggeredList = new List<GameObject>();
	
	int mCounter = 0;
	
	// Update is called once per frame
	void Update () 
	{
		if(mSequenceOfObjects.Count > 0)
		{
			CheckSequence();
			CheckForCompletion();
		}
	}
	
	#region Helpers
	void CheckSequence()
	{
		foreach(GameObject obj in mSequenceOfObjects)
		{
			if(obj != null)
			{
				LinkedObject lo = obj.GetComponent<LinkedObject>();
				if(lo != null && lo.alreadyHit && !mTriggeredList.Contains(obj)){
					mTriggeredList.Add(obj);
					if(mSequenceAnimation){
						PlaySequenceAnimation(mCounter);
					}
					mCounter++;
				}
			}
		}
	}
	
	void CheckForCompletion()
	{
		if(mCounter == mSequenceOfObjects.Count && !mOrderedSequence && !mSequenceAnimation)
		{
			SequenceComplete();
		}
		else if(mOrderedSequence && !mSequenceAnimation)
		{
			int check = 0;
			for(int cnt = 0; cnt < mSequenceOfObjects.Count; cnt++)
			{
				if(mTriggeredList.Count > cnt)
				{
					// Example: list A, B, C with hits A, C mismatches at position 1, so all hits
					// are cleared and the sequence starts over.
					if(mSequenceOfObjects[cnt] != null && mSequenceOfObjects[cnt].name == mTriggeredList[cnt].name)
					{
						check++;
					}
					else
					{
						// Clearing empties mTriggeredList, so the rest of this loop adds nothing
						// to check.
						ClearResults();
					}
				}
			}
			if(check == mSequenceOfObjects.Count)
			{
				SequenceComplete();
			}
		}
	}
	
	void ClearResults()
	{
		mTriggeredList.Clear();
		mCounter = 0;
		// clear the linked objects that are inside the sequence
		foreach(GameObject obj in mSequenceOfObjects)
		{
			LinkedObject lo = obj != null ? obj.GetComponent<LinkedObject>() : null;
			if(lo != null)
			{
				lo.alreadyHit = false;
			}
		}
	}
	
	void SequenceComplete()
	{
	}
	
	void PlaySequenceAnimation(int clip)
	{
	}
	#endregion
}
