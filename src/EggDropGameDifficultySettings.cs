/*
 * Holds the egg-drop tuning in one static instance that falling objects read; SetDifficulty copies
 * a Level, and null falls back to fixed easiest values.
 */
using UnityEngine;

public class EggDropGameDifficultySettings{
	public float objectDropRate;
	public float decoyDropRatio;
	public float objectFallSpeed;
	public float windTimer;
	public int catchesRequired;
	public int errorsAllowed;

	public static readonly EggDropGameDifficultySettings Instance = new EggDropGameDifficultySettings();

	public void SetDifficulty(EggDropGameSettingsScript.Level level){
		if (level != null) {
			objectDropRate = level.objectDropRate;
			decoyDropRatio = level.decoyDropRatio;
			objectFallSpeed = level.objectFallSpeed;
			windTimer = level.windTimer;
			catchesRequired = level.catchesRequired;
			errorsAllowed = level.errorsAllowed;
		}
		else{
			// These are the same values the settings script writes over out-of-range fields.
			objectDropRate = 4.0f;
			decoyDropRatio = 0.1f;
			objectFallSpeed = 0.5f;
			windTimer = 8f;
			catchesRequired = 15;
			errorsAllowed = 5;
		}
	}
}
