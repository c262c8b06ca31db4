/*
 * Finds the scene object "_GameSetting" and returns its MarblesGameSettingScript. It returns null
 * if either the object or the component is missing, so callers must check for null before reading
 * settings.
 */
using UnityEngine;

public class MarblesGameSettingManager : MarblesSingleton<MarblesGameSettingManager>
{
	public MarblesGameSettingScript GetGameSettingScript()
	{
		GameObject gameSettingObject = GameObject.Find("_GameSetting");
		if(gameSettingObject != null)
		{
			MarblesGameSettingScript gameSettingScript = gameSettingObject.GetComponent<MarblesGameSettingScript>();
			if(gameSettingScript != null)
			{
				return gameSettingScript;
			}
		}
		
		return null;
	}
}
