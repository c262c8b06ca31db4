using System;

/// <summary>
/// The bit patterns of floats and doubles, as the codec writes them.
/// </summary>
public static class GSFNumberUtils
{
	public static int GetIntBits(float f)
	{
		return BitConverter.SingleToInt32Bits(f);
	}

	public static float IntBitsToFloat(int bits)
	{
		return BitConverter.Int32BitsToSingle(bits);
	}

	public static long GetLongBits(double d)
	{
		return BitConverter.DoubleToInt64Bits(d);
	}

	public static double LongBitsToDouble(long bits)
	{
		return BitConverter.Int64BitsToDouble(bits);
	}
}
