/*
 * Shared helpers: a name lookup that logs an error when nothing is found, and random marble
 * placement. Placement reads the scene's game settings and turns a random signed radius and a
 * random angle into a point on a circle in the x-z plane at a fixed height.
 */
using UnityEngine;

public class MarblesHelperManager : MarblesSingleton<MarblesHelperManager>
{
    /// <summary>
    /// A single instance kept for the manager's lifetime, so repeated calls continue one random
    /// sequence instead of reseeding.
    /// </summary>
    private System.Random random = new System.Random();
    
    public GameObject FindGameObject(string name)
    {
        GameObject gameObject = GameObject.Find(name);
        if (gameObject == null)
        {
             Debug.LogError(string.Format("GameObjectManager: Failed to find {0} game object", name));
        }
        return gameObject;
    }
    
    /// <summary>
    /// Returns Vector3.zero, after logging an error, when the game settings cannot be found.
    /// </summary>
    public Vector3 GenerateMarbleRandomPosition()
	{
		MarblesGameSettingScript gameSettingScript = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript();
		if(gameSettingScript == null)
		{
			Debug.LogError("MarbleManager: Failed to find GameSetting game object");
			return Vector3.zero;
		}
		
		// Generate a random position for a marble
		float x = random.Next(gameSettingScript.randomMinPosition, gameSettingScript.randomMaxPosition);
		// Gives whole angles from 0 to 358 degrees, since the upper bound is exclusive. With x =
		// 10 and z = 90 the position is about (0, 5.8, 10), and a negative x puts the marble on
		// the opposite side of the centre.
		float z = random.Next(0, 359);
		
		// generate circular marble position
		return new Vector3(x * Mathf.Cos(Mathf.Deg2Rad * z), gameSettingScript.randomPositionHeight, x * Mathf.Sin(Mathf.Deg2Rad * z));
	}
}
