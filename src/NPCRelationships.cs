/*
 * Maps relationship levels, read from an NPCRelationships tree, to a name, an inclusive point
 * range and a proximity dialog. GetLevel turns points into a level. The getters look a level up
 * and fall back to level 1, or in GetRelationshipName to the nearest lower level.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCRelationships
{
	Dictionary<int, NPCLevel> mNPCRelationships = new Dictionary<int, NPCLevel>();
	int mDefaultLevel = 1;


	public NPCRelationships()
	{
		

	}

	/// <summary>
	/// With levels 1 and 3 defined, level 5 gives the name of level 3. Level 2 with only level 3
	/// defined, or any level at or below 1 that is missing, returns "none".
	/// </summary>
	public string GetRelationshipName(int level)
	{
		if (mNPCRelationships.ContainsKey(level))
		{
			return mNPCRelationships[level].NPCRelationship;
		}
		else
		{
			while (!mNPCRelationships.ContainsKey(level))
			{
				level--;
				if (level <= 0)
				{
					return "none";
				}
			}
			return mNPCRelationships[level].NPCRelationship;
		}
	}

	public string GetRelationship(int levelPoints)
	{
		int level = GetLevel(levelPoints);
		if (mNPCRelationships.ContainsKey(level))
		{
			return mNPCRelationships[level].NPCRelationship;
		}
		// This and the proximity fallback need a level 1 entry; otherwise the dictionary indexer
		// throws KeyNotFoundException.
		return mNPCRelationships[mDefaultLevel].NPCRelationship;

	}

	public string GetRelationshipProximityDialog(int level)
	{
		if (mNPCRelationships.ContainsKey(level))
		{
			return mNPCRelationships[level].ProximityDialog;
		}
		return mNPCRelationships[mDefaultLevel].ProximityDialog;
	}


	/// <summary>
	/// Both bounds are inclusive. If ranges overlap, the level returned depends on dictionary
	/// enumeration order. Points outside every range give level 1.
	/// </summary>
	public int GetLevel(int levelPoints)
	{
		foreach (KeyValuePair<int, NPCLevel> pair in mNPCRelationships)
		{
			if (levelPoints >= pair.Value.MinPoints && levelPoints <= pair.Value.MaxPoints)
			{
				return pair.Key;
			}
		}
		return mDefaultLevel;
	}



	public void SerializeFrom(TreeNode root)
	{
		if (root.TagIs("NPCRelationships"))
		{

			foreach (TreeNode tagNode in root.children)
			{
				if (tagNode.TagIs("Level"))
				{
					int level = tagNode.AsInt();
					NPCLevel levelClass = new NPCLevel();
					foreach (TreeNode node in tagNode.children)
					{
						if (node.TagIs("NPCRelationship"))
						{
							levelClass.NPCRelationship = node.AsString();
						}
						else if (node.TagIs("MinPoints"))
						{
							levelClass.MinPoints = node.AsInt();
						}
						else if (node.TagIs("MaxPoints"))
						{
							levelClass.MaxPoints = node.AsInt();
						}
						else if (node.TagIs("ProximityDialog"))
						{
							levelClass.ProximityDialog = node.AsString();
						}


					}
					// Add throws if two Level nodes carry the same number.
					mNPCRelationships.Add(level, levelClass);
				}
			}
		}
	}

	class NPCLevel
	{
		public string NPCRelationship;
		public int MinPoints;
		public int MaxPoints;
		public string ProximityDialog = string.Empty;
	}

}
