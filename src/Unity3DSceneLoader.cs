using System.Collections;
using UnityEngine;

/// <summary>
/// Adds a scene (from a bundle already loaded) to the current one, calls back when it is in, and
/// removes its own helper object.
/// </summary>
public class Unity3DSceneLoader : MonoBehaviour
{
	public delegate void SceneLoaded();

	public void LoadSceneAdditive(string sceneName, SceneLoaded callback)
	{
		StartCoroutine(Load(sceneName, callback));
	}

	private IEnumerator Load(string sceneName, SceneLoaded callback)
	{
		yield return Application.LoadLevelAdditiveAsync(sceneName);

		if (callback != null)
			callback();
		Destroy(gameObject);
	}
}
