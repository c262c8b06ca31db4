/*
 * Picks spawn indices from a seeded System.Random, excluding indices still marked used. Init
 * resets that state and pre-draws count picks, so the same seed, length and count give the same
 * sequence.
 */
using System.Collections.Generic;

using UnityEngine;

public class SimulateRandomSpawnIndexPicker 
{
	private int mLength;
	private System.Random mRandomSpawner;
	private List<int> mUsedID = new List<int>();
	private List<int> mAvailable = new List<int>(); 

	public void Init(int length, int seed, int count)
	{
		mLength = length;
		mUsedID.Clear();
		mRandomSpawner = new System.Random(seed);
		for (int i = 0; i < count; ++i)
		{
			GetNextRandomIndex(false);
		}
	}

	public int GetNextRandomIndex(bool removeHead)
	{
		mAvailable.Clear();
		for(int i = 0; i < mLength; ++i)
		{
			if(!mUsedID.Contains(i))
			{
				mAvailable.Add(i);
			}
		}

		// Example: length 4 and used [0,2] give available [1,3]; with removeHead, the oldest used
		// index (0) is dropped only after the draw, so it cannot be picked this time.
		int nextIndex = mRandomSpawner.Next(mAvailable.Count);
		if (removeHead)
			mUsedID.RemoveAt(0);
		mUsedID.Add(mAvailable[nextIndex]);
		return mAvailable[nextIndex];
	}
}
