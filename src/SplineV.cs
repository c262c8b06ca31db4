using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A track of Vector3 keys over time. Sampling between keys steps (Floor), interpolates linearly
/// (Linear) or follows a Catmull-Rom curve through the keys (Spline); times before the first key
/// or after the last give that key's value.
/// </summary>
public class SplineV
{
	public enum SampleType
	{
		Floor,
		Linear,
		Spline
	}

	private List<float> mTimes = new List<float>();
	private List<Vector3> mValues = new List<Vector3>();

	public bool isValid
	{
		get { return mTimes.Count > 0; }
	}

	/// <summary>
	/// Time of the last key (0 with no keys).
	/// </summary>
	public float endTime
	{
		get { return mTimes.Count > 0 ? mTimes[mTimes.Count - 1] : 0f; }
	}

	/// <summary>
	/// Time from the first key to the last.
	/// </summary>
	public float length
	{
		get { return mTimes.Count > 0 ? mTimes[mTimes.Count - 1] - mTimes[0] : 0f; }
	}

	/// <summary>
	/// Adds a key, kept in time order; a key at an existing time replaces it.
	/// </summary>
	public void AddKey(float time, Vector3 value)
	{
		int index = 0;
		while (index < mTimes.Count && mTimes[index] < time)
		{
			index++;
		}
		if (index < mTimes.Count && mTimes[index] == time)
		{
			mValues[index] = value;
			return;
		}
		mTimes.Insert(index, time);
		mValues.Insert(index, value);
	}

	public void Clear()
	{
		mTimes.Clear();
		mValues.Clear();
	}

	public Vector3 Sample(float time)
	{
		return Sample(time, SampleType.Spline);
	}

	/// <summary>
	/// smooth follows the curve; otherwise the keys are joined by straight lines.
	/// </summary>
	public Vector3 Sample(float time, bool smooth)
	{
		return Sample(time, smooth ? SampleType.Spline : SampleType.Linear);
	}

	public Vector3 Sample(float time, SampleType type)
	{
		int count = mTimes.Count;
		if (count == 0)
		{
			return Vector3.zero;
		}
		if (count == 1 || time <= mTimes[0])
		{
			return mValues[0];
		}
		if (time >= mTimes[count - 1])
		{
			return mValues[count - 1];
		}

		int i = 0;
		while (mTimes[i + 1] < time)
		{
			i++;
		}
		if (type == SampleType.Floor)
		{
			return time >= mTimes[i + 1] ? mValues[i + 1] : mValues[i];
		}

		float u = (time - mTimes[i]) / (mTimes[i + 1] - mTimes[i]);
		Vector3 p1 = mValues[i];
		Vector3 p2 = mValues[i + 1];
		if (type == SampleType.Linear)
		{
			return p1 + (p2 - p1) * u;
		}

		Vector3 p0 = i > 0 ? mValues[i - 1] : p1;
		Vector3 p3 = i + 2 < count ? mValues[i + 2] : p2;
		float u2 = u * u;
		float u3 = u2 * u;
		return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
	}
}
