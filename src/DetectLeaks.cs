using UnityEngine;

/// <summary>
/// Debugging aid for a camera: shows how many objects of each kind are alive, to spot ones that
/// are never released.
/// </summary>
public class DetectLeaks : MonoBehaviour
{
	void OnGUI()
	{
		GUI.Label(new Rect(0, 0, 300, 20), "All " + Object.FindObjectsOfType(typeof(Object)).Length);
		GUI.Label(new Rect(0, 20, 300, 20), "Textures " + Object.FindObjectsOfType(typeof(Texture)).Length);
		GUI.Label(new Rect(0, 40, 300, 20), "AudioClips " + Object.FindObjectsOfType(typeof(AudioClip)).Length);
		GUI.Label(new Rect(0, 60, 300, 20), "Materials " + Object.FindObjectsOfType(typeof(Material)).Length);
		GUI.Label(new Rect(0, 80, 300, 20), "GameObjects " + Object.FindObjectsOfType(typeof(GameObject)).Length);
		GUI.Label(new Rect(0, 100, 300, 20), "Components " + Object.FindObjectsOfType(typeof(Component)).Length);
	}
}
