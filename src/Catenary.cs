using System;
using UnityEngine;

/// <summary>
/// Draws a hanging line (a fishing line) between T1 and T2 as a catenary of length L: taut and
/// straight when the ends are L or more apart, sagging otherwise. Drawn with a LineRenderer of
/// width W, coloured from CS at T1 to CE at T2, with catenaryMaterial.
/// </summary>
public class Catenary : MonoBehaviour
{
	public Transform T1;
	public Transform T2;
	public float L = 1.0f;
	public float W = 0.01f;
	public Color CS = Color.white;
	public Color CE = Color.white;
	public Material catenaryMaterial;
	public int segments = 20;

	private LineRenderer mLine;

	void Start()
	{
		mLine = gameObject.GetComponent<LineRenderer>();
		if (mLine == null)
		{
			mLine = gameObject.AddComponent<LineRenderer>();
		}
		if (catenaryMaterial != null)
		{
			mLine.material = catenaryMaterial;
		}
		mLine.SetWidth(W, W);
		mLine.SetColors(CS, CE);
		mLine.SetVertexCount(segments + 1);
	}

	void LateUpdate()
	{
		if (mLine == null || T1 == null || T2 == null)
		{
			return;
		}
		for (int i = 0; i <= segments; i++)
		{
			mLine.SetPosition(i, GetPoint(T1.position, T2.position, L, (float)i / segments));
		}
	}

	/// <summary>
	/// The point at fraction t (0 at start, 1 at end, evenly along the horizontal) of a catenary
	/// of the given length hanging from start to end.
	/// </summary>
	public static Vector3 GetPoint(Vector3 start, Vector3 end, float length, float t)
	{
		Vector3 flat = new Vector3(end.x - start.x, 0f, end.z - start.z);
		double h = flat.magnitude;
		double v = end.y - start.y;
		double chord = Math.Sqrt(h * h + v * v);
		Vector3 straight = start + (end - start) * t;
		if (h < 1e-6 || length <= chord)
		{
			return straight;
		}

		double a = SolveParameter(h, Math.Sqrt((double)length * length - v * v));
		double mid = Atanh(v / length);
		double b = mid - h / (2.0 * a);
		double x = h * t;
		double y = a * Math.Cosh(x / a + b) - a * Math.Cosh(b);
		Vector3 horizontal = flat.normalized * (float)x;
		return new Vector3(start.x + horizontal.x, start.y + (float)y, start.z + horizontal.z);
	}

	/// <summary>
	/// The catenary parameter a with 2a sinh(h / 2a) = s (the length without the height change),
	/// by bisection; the left side falls as a grows.
	/// </summary>
	private static double SolveParameter(double h, double s)
	{
		double low = h / 100.0;
		double high = 1e6;
		for (int i = 0; i < 100; i++)
		{
			double a = 0.5 * (low + high);
			if (2.0 * a * Math.Sinh(h / (2.0 * a)) > s)
			{
				low = a;
			}
			else
			{
				high = a;
			}
		}
		return 0.5 * (low + high);
	}

	private static double Atanh(double x)
	{
		return 0.5 * Math.Log((1.0 + x) / (1.0 - x));
	}
}
