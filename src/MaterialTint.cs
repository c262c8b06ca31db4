/*
 * Tints every renderer in the hierarchy once in Awake; renderer.material gives each renderer its
 * own material instance, so shared materials elsewhere are untouched.
 */
using UnityEngine;

public class MaterialTint : MonoBehaviour {
	public Color tintColour;
	
	void Awake() {
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers) {
			renderer.material.color = tintColour;
		}
	}
}
