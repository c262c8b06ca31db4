using System;

/// <summary>
/// Comparisons of names from data files, which ignore case.
/// </summary>
public static class StringUtility
{
	public static bool Equals(string a, string b)
	{
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	public static bool EndsWith(string s, string end)
	{
		return s != null && end != null && s.EndsWith(end, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Whether a whole asset name is the one looked for (a null name never matches).
	/// </summary>
	public static bool Match(string name, string wanted)
	{
		return name != null && Equals(name, wanted);
	}
}
