/// <summary>
/// Graphics quality levels, lowest first.
/// </summary>
public enum QualityLevel
{
	Fastest,
	Fast,
	Simple,
	Good,
	Beautiful,
	Fantastic
}
