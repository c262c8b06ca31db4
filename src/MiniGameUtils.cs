using UnityEngine;

public class MiniGameUtils
{
	//Recursive utility method
	public static void ChangeLayerWithChildren(GameObject obj, int layer) {
		obj.layer = layer;
		// GetComponentsInChildren includes obj itself and inactive children are skipped, so the
		// assignment above covers the root.
		Transform[] children = obj.GetComponentsInChildren<Transform>();
		foreach (Transform child in children) {
			child.gameObject.layer = layer;
		}
	}
}
