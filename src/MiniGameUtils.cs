using UnityEngine;

public class MiniGameUtils
{
	//Recursive utility method
	public static void ChangeLayerWithChildren(GameObject obj, int layer) {
		obj.layer = layer;
		// GetComponentsInChildren includes obj itself and, with includeInactive set, inactive children too;
		// the assignment above also covers the root.
		Transform[] children = obj.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in children) {
			child.gameObject.layer = layer;
		}
	}
}
