using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers for scene objects, raycasts and constant tables.
/// </summary>
public static class Tools
{
	/// <summary>
	/// The object (itself or below it) that plays its animations, or null.
	/// </summary>
	public static GameObject GetAnimationObject(GameObject go)
	{
		if (go == null) return null;
		Animation animation = go.GetComponentInChildren<Animation>();
		return animation != null ? animation.gameObject : null;
	}

	/// <summary>
	/// The object's place in the scene, "/root/child/object".
	/// </summary>
	public static string GetGameObjectPath(GameObject go)
	{
		StringBuilder path = new StringBuilder();
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			path.Insert(0, "/" + t.name);
		}
		return path.ToString();
	}

	/// <summary>
	/// Casts from origin along direction, and back from the far end too, so a collider the ray
	/// starts inside of (or whose faces point away) is still hit.
	/// </summary>
	public static bool BiDirectionalRaycast(Vector3 origin, Vector3 direction, float distance, out RaycastHit hit, int layerMask)
	{
		if (Physics.Raycast(origin, direction, out hit, distance, layerMask))
			return true;
		return Physics.Raycast(origin + direction * distance, -direction, out hit, distance, layerMask);
	}

	/// <summary>
	/// As above; also records the object that was hit, keyed by itself, in hitObjects.
	/// </summary>
	public static bool BiDirectionalRaycast(Vector3 origin, Vector3 direction, float distance, ref RaycastHit hit, int layerMask, ref Dictionary<GameObject, GameObject> hitObjects)
	{
		if (!BiDirectionalRaycast(origin, direction, distance, out hit, layerMask))
			return false;
		GameObject hitObject = hit.collider.gameObject;
		hitObjects[hitObject] = hitObject;
		return true;
	}

	/// <summary>
	/// The names of a class's int constants by value (the first name of a value wins).
	/// </summary>
	public static Dictionary<int, string> GetConstValuesDict(Type type)
	{
		Dictionary<int, string> names = new Dictionary<int, string>();
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (field.IsLiteral && field.FieldType == typeof(int))
			{
				int value = (int)field.GetRawConstantValue();
				if (!names.ContainsKey(value))
					names.Add(value, field.Name);
			}
		}
		return names;
	}
}
