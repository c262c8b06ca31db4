using UnityEngine;

/// <summary>
/// Per-level tuning, set in the Inspector and indexed by task difficulty starting at 1.
/// </summary>
public class EggDropGameSettingsScript : MonoBehaviour {

	//EggDropGameDifficultySettings stands for the easiest level, make sure the first level here follows the difficutly, and the rest follow the drop values' order.
	[System.Serializable]
	public class Level{
		public float objectDropRate; 	//The range for the rate objects fall down is 1.5 ~ 4.0
		public float decoyDropRatio; 	//The range for the decoy ratio is 0.1 ~ 0.4
		public float objectFallSpeed; 	//The range for object fall speed is 0.5 ~ 1.0
		public float windTimer; 		//The range for wile timer is 2.0 ~ 8.0
		public int catchesRequired; 	//The range for catch item required is 15 ~ 30
		public int errorsAllowed; 		//The range for error item is 3 ~ 5
	}
	public Level[] Levels;

	// Use this for initialization
	void Start () {
		// Values outside their range are replaced with the easiest level's value, not clamped. For
		// example, a drop rate of 5 becomes 4.0, not the nearby limit.
		if (Levels != null) {
			// This runs in Start, so anything that reads Levels before Start may still see the
			// unchecked values.
			for (int i = 0; i < Levels.Length; i++) {
				if (Levels[i].objectDropRate < 1.5f || Levels[i].objectDropRate > 4.0f) {
					Levels[i].objectDropRate = 4.0f;
					Debug.LogWarning("objectDropRate can't be bigger then 4 or smaller than 1.5 for Level" + i + ".");
				}
				if (Levels[i].decoyDropRatio < 0.1f || Levels[i].decoyDropRatio > 0.4f) {
					Levels[i].decoyDropRatio = 0.1f;
					Debug.LogWarning("decoyDropRatio can't be bigger then 0.4 or smaller than 0.1 for Level" + i + ".");
				}
				if (Levels[i].objectFallSpeed < 0.5f || Levels[i].objectFallSpeed > 1.0f) {
					Levels[i].objectFallSpeed = 0.5f;
					Debug.LogWarning("objectFallSpeed can't be bigger then 1 or smaller than 0.5 for Level" + i + ".");
				}
				if (Levels[i].windTimer < 2.0f || Levels[i].windTimer > 8.0f) {
					Levels[i].windTimer = 8f;
					Debug.LogWarning("windTimer can't be bigger then 8 or smaller than 2 for Level" + i + ".");
				}
				if (Levels[i].catchesRequired < 15 || Levels[i].catchesRequired > 30) {
					Levels[i].catchesRequired = 15;
					Debug.LogWarning("catchesRequired can't be bigger then 30 or smaller than 15 for Level" + i + ".");
				}
				if (Levels[i].errorsAllowed <3 || Levels[i].errorsAllowed > 5) {
					Levels[i].errorsAllowed = 5;
					Debug.LogWarning("errorsAllowed can't be bigger then 5 or smaller than 3 for Level" + i + ".");
				}
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{		
    }
}
