/*
 * Keeps a per-level settings table edited in the Inspector and, once at Start, forces each level's
 * values into range, logging a warning for every value it changes. Values changed after Start are
 * not checked.
 */
using UnityEngine;

public class GameSettingsScript : MonoBehaviour
{
	/// <summary>
	/// One level's settings; serializable so the Levels array shows and saves in the Inspector.
	/// </summary>
	[System.Serializable]
	public class Level
	{
		public float TimeLimit;
		public int Targets;
		public int Projectiles;
		public float TargetSpeegReduce;
		public float TargetVilnTime;
		public float TargetInVilnTime;
	}

	public Level[] Levels;

	// Use this for initialization
	void Start () {
		// Each level is clamped field by field; e.g. a TimeLimit of 10 becomes 30 and one of 900
		// becomes 600, while TargetSpeegReduce is held between 0 and 1.
		if (Levels!=null) {
			for(int i=0;i<Levels.Length;i++ )
			{
				if (Levels[i].TimeLimit<30) {Levels[i].TimeLimit=30;Debug.LogWarning("TimeLimit can't be less than 30 for Level"+i+".");}
				if (Levels[i].TimeLimit>600) {Levels[i].TimeLimit=600;Debug.LogWarning("TimeLimit can't be bigger than 600 for Level"+i+".");}
				if (Levels[i].Targets<0) {Levels[i].Targets=0;Debug.LogWarning("Targets Count can't be less than 0 for Level"+i+".");}
				if (Levels[i].Projectiles<0) {Levels[i].Projectiles=0;Debug.LogWarning("Projectiles Count can't be less than 0 for Level"+i+".");}
				if (Levels[i].TargetSpeegReduce<0) {Levels[i].TargetSpeegReduce=0;Debug.LogWarning("Target Speed Reduse can't be less than 0 for Level"+i+".");}
				if (Levels[i].TargetSpeegReduce>1) {Levels[i].TargetSpeegReduce=1;Debug.LogWarning("Target Speed Reduce can't be bigger than 1 for Level"+i+".");}
				if (Levels[i].TargetVilnTime<0) {Levels[i].TargetVilnTime=0;Debug.LogWarning("TargetVilnTime can't be less than 30 for Level"+i+".");}
				if (Levels[i].TargetInVilnTime<0) {Levels[i].TargetInVilnTime=0;Debug.LogWarning("TargetInVilnTime can't be less than 30 for Level"+i+".");}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
