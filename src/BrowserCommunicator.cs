/// <summary>
/// Talks to the page around the game: its callbacks get the page's answer as text.
/// </summary>
public class BrowserCommunicator
{
	public delegate void Callback(string result);
}
