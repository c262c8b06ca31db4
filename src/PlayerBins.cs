/// <summary>
/// The two bins of remote player ids kept between interest updates: those coming in to view and
/// those going out of it.
/// </summary>
public enum PlayerBins : short
{
	In,
	Out
}
