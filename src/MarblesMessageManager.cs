/*
 * Holds the game's fixed texts and player names as static strings, and writes messages into three
 * named GUIText objects in the scene. Each output method first clears all three, so at most one of
 * them shows text at a time.
 */
using UnityEngine;

public class MarblesMessageManager : MarblesSingleton<MarblesMessageManager>
{
	/// <summary>
	/// Drawn centred by the GUI script while the game is in the Initial state.
	/// </summary>
	public static string mMessageInitial = "Left click to start the game\n\n* Move mouse left and right to target a marble\n* Left click to shoot\n\n* Red marble = 1 point\n* Red marble with sparks = 2 points\n* Black marble = -1 point";
	public static string mMessagePressSpaceToStart = "Press Space to start the game";
	public static string mMessageShoot = "Use A & D to adjust direction and Space to shoot";
    /// <summary>
    /// The winner message. The GUI script fills {0} with the winning player's name, giving "You
    /// Won" or "Comp Won".
    /// </summary>
    public static string mMessageWiner = "{0} Won";
    public static string mMessageNoWiner = "Nobody Won";
	public static string mMessageShooting = string.Empty;
	/// <summary>
	/// The names appear in the score boxes and turn banners. The player 1 banner appends "r Turn",
	/// which works with "You" to read "Your Turn".
	/// </summary>
	public static string mPlayer1Name = "You";
	public static string mPlayer2Name = "Comp";
	
	private GameObject FindMessageGameObject()
	{
		return GameObject.Find("MessageGameObjectMain");
	}
	
	private GameObject FindMessageGameObjectMainStart()
	{
		return GameObject.Find("MessageGameObjectMainStart");
	}
	
	private GameObject FindMessageGameObjectMainGameOver()
	{
		return GameObject.Find("MessageGameObjectMainGameOver");
	}
	
	/// <summary>
	/// Each Find result is used directly, so all three message objects, each with a GUIText, must
	/// exist in the scene.
	/// </summary>
	public void ClearAllMessages()
	{
		FindMessageGameObject().GetComponent<GUIText>().text = string.Empty;
		FindMessageGameObjectMainStart().GetComponent<GUIText>().text = string.Empty;
		FindMessageGameObjectMainGameOver().GetComponent<GUIText>().text = string.Empty;
	}
	
	public void OutputMessage(string str)
	{
		ClearAllMessages();
		FindMessageGameObject().GetComponent<GUIText>().text = str;
	}
	
	public void OutputMessagePressStartToStart()
	{
		ClearAllMessages();
		FindMessageGameObjectMainStart().GetComponent<GUIText>().text = mMessagePressSpaceToStart;
	}
	
	public void OutputMessageGameOver(string str)
	{
		ClearAllMessages();
		FindMessageGameObjectMainGameOver().GetComponent<GUIText>().text = str;
	}
}
