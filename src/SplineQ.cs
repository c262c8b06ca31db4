using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A track of Quaternion keys over time. Sampling between keys steps (Floor), interpolates linearly
/// (Linear) or follows a Catmull-Rom curve through the keys (Spline, on the
/// components of rotations turned into one hemisphere, renormalised); times before the first key
/// or after the last give that key's value.
/// </summary>
public class SplineQ
{
	public enum SampleType
	{
		Floor,
		Linear,
		Spline
	}

	private List<float> mTimes = new List<float>();
	private List<Quaternion> mValues = new List<Quaternion>();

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
	public void AddKey(float time, Quaternion value)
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

	public Quaternion Sample(float time)
	{
		return Sample(time, SampleType.Spline);
	}

	/// <summary>
	/// smooth follows the curve; otherwise the keys are joined by straight lines.
	/// </summary>
	public Quaternion Sample(float time, bool smooth)
	{
		return Sample(time, smooth ? SampleType.Spline : SampleType.Linear);
	}

	public Quaternion Sample(float time, SampleType type)
	{
		int count = mTimes.Count;
		if (count == 0)
		{
			return Quaternion.identity;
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
		Quaternion p1 = mValues[i];
		Quaternion p2 = Align(p1, mValues[i + 1]);
		if (type == SampleType.Linear)
		{
			return Quaternion.Slerp(p1, p2, u);
		}

		Quaternion p0 = i > 0 ? Align(p1, mValues[i - 1]) : p1;
		Quaternion p3 = i + 2 < count ? Align(p2, mValues[i + 2]) : p2;
		float u2 = u * u;
		float u3 = u2 * u;
		float c0 = -0.5f * u3 + u2 - 0.5f * u;
		float c1 = 1.5f * u3 - 2.5f * u2 + 1f;
		float c2 = -1.5f * u3 + 2f * u2 + 0.5f * u;
		float c3 = 0.5f * u3 - 0.5f * u2;
		Quaternion q = new Quaternion(
			c0 * p0.x + c1 * p1.x + c2 * p2.x + c3 * p3.x,
			c0 * p0.y + c1 * p1.y + c2 * p2.y + c3 * p3.y,
			c0 * p0.z + c1 * p1.z + c2 * p2.z + c3 * p3.z,
			c0 * p0.w + c1 * p1.w + c2 * p2.w + c3 * p3.w);
		float magnitude = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		if (magnitude < 1e-6f)
		{
			return Quaternion.Slerp(p1, p2, u);
		}
		return new Quaternion(q.x / magnitude, q.y / magnitude, q.z / magnitude, q.w / magnitude);
	}

	/// <summary>
	/// The same rotation as q, on the side of reference (q and -q turn alike).
	/// </summary>
	private static Quaternion Align(Quaternion reference, Quaternion q)
	{
		if (Quaternion.Dot(reference, q) < 0f)
		{
			return new Quaternion(-q.x, -q.y, -q.z, -q.w);
		}
		return q;
	}
}
