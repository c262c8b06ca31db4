using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers for config trees and point sets.
/// </summary>
public static class Utils
{
	/// <summary>
	/// The value of the first node with the tag under node, as T; default(T) if there is none.
	/// </summary>
	public static T FindChild<T>(TreeNode node, string tag)
	{
		return node.FindChild<T>(tag);
	}

	public static Vector3 GetCenter(List<Vector3> points)
	{
		Vector3 sum = Vector3.zero;
		foreach (Vector3 p in points)
		{
			sum += p;
		}
		return points.Count > 0 ? sum / points.Count : sum;
	}

	/// <summary>
	/// The distance from center to the furthest point.
	/// </summary>
	public static float MaxRadius(Vector3 center, List<Vector3> points)
	{
		float max = 0f;
		foreach (Vector3 p in points)
		{
			max = Mathf.Max(max, Vector3.Distance(center, p));
		}
		return max;
	}
}
