public static class Interpolation
{
	/// <summary>
	/// from at t = 0, to at t = 1; t is not clamped.
	/// </summary>
	public static float Linear(float from, float to, float t)
	{
		return from + (to - from) * t;
	}
}
