/// <summary>
/// Opens the e-store page (the "Estore" link of the server configuration's Links), tagged with
/// where in the game it was opened from.
/// </summary>
public static class OutsideLinkHandler
{
	public static void OpenEstore(string text, string medium)
	{
		string url = GameSettings.GetUrl("Estore");
		if (string.IsNullOrEmpty(url))
		{
			Debugger.LogWarning("No Estore link configured");
			return;
		}
		GameSettings.OpenUrlNewWindowImg(url, text, medium);
	}
}
