/*
 * Draws the immediate-mode GUI for the marble game every frame: both players' scores in the top
 * corners, and then one overlay picked by the game manager's current status. The scores come from
 * MarblesScoreManager, the labels and names from the static strings in MarblesMessageManager, and
 * the status from MarblesGameManager. The script only reads this state and never changes it. The
 * buttons serve as labels, and whether they were clicked is never acted on.
 */
using UnityEngine;

public class MarblesDrawGuiScript : MarblesScript
{
    public MarblesDrawGuiScript() { }
	// Use this for initialization
	public void Awake()
	{
	}
	
	// Use this for initialization
	public void Start()
	{
	}
	
	// Update is called once per frame
	public void Update()
	{
	    
	}
	
	/// <summary>
	/// Draws a 400x200 button centred on the screen and lifted 50 pixels, then returns GUI.Button's
	/// result, which is true only on the frame it is clicked. For example, on a 1280x720 screen x =
	/// (1280 - 400) / 2 = 440 and y = (720 - 200) / 2 - 50 = 210.
	/// </summary>
	private bool GeneralMessageWindow(string mes)
	{
	    float width = 400;
	    float height = 200;
	    float x = (Screen.width - width) / 2;
	    float y = (Screen.height - height) / 2 - 50; // 50 for common offset to y
	    return GUI.Button(new Rect(x, y, width, height), mes);
	}
	
	/// <summary>
	/// Unity can call OnGUI several times per frame, so every rectangle is rebuilt from
	/// Screen.width and Screen.height on each call. This keeps the layout right after a resize.
	/// </summary>
	public void OnGUI()
	{
		// 1P Score Window
			float width = 170;
			float height = 30;
			float x = 0;
		float y = 0;
				// Display the Score
				GUI.Button(new Rect(x, y, width, height), string.Format("{0}: {1}", MarblesMessageManager.mPlayer1Name, MarblesSingleton<MarblesScoreManager>.Instance.scorePlayer1));
			
			
			// 2P Score Window
			width = 170; height = 30;
			// Puts the right edge of the 170-pixel box on the right edge of the screen, across
			// from player 1's box at x = 0.
			x = Screen.width - width;
			y = 0;
			GUI.Button(new Rect(x, y, width, height), string.Format("{0}: {1}", MarblesMessageManager.mPlayer2Name, MarblesSingleton<MarblesScoreManager>.Instance.scorePlayer2));
			
		// The status branches are exclusive. Initial and GameOver show the large centred message,
		// and the turn and shooting states show a small banner at the top centre.
		if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Initial)
		{
			// Display the message
			if (GeneralMessageWindow(MarblesMessageManager.mMessageInitial))
			{
			}
			return;
		}
		else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.GameOver)
		{
			// A tied score, including 0 to 0, takes the no-winner message. Otherwise the higher
			// score's name fills the {0} in the winner format.
			if (MarblesSingleton<MarblesScoreManager>.Instance.scorePlayer1 == MarblesSingleton<MarblesScoreManager>.Instance.scorePlayer2)
			{
				// Display the message
				if (GeneralMessageWindow(MarblesMessageManager.mMessageNoWiner))
				{
				}
				return;
			}
			else if (MarblesSingleton<MarblesScoreManager>.Instance.scorePlayer1 > MarblesSingleton<MarblesScoreManager>.Instance.scorePlayer2)
			{
				// Display the message
				if (GeneralMessageWindow(string.Format(MarblesMessageManager.mMessageWiner, MarblesMessageManager.mPlayer1Name)))
				{
				}
				return;
			}
			else if (MarblesSingleton<MarblesScoreManager>.Instance.scorePlayer1 < MarblesSingleton<MarblesScoreManager>.Instance.scorePlayer2)
			{
				// Display the message
				if (GeneralMessageWindow(string.Format(MarblesMessageManager.mMessageWiner, MarblesMessageManager.mPlayer2Name)))
				{
				}
				return;
			}

		}
		else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player1Turn
				|| MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player1PreShooting
				|| MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player1Shooting)
		{
			// Display Text Messate window
			width = 170; height = 30;
			x = (Screen.width - width) / 2;
			y = 0;
			// The format is "{0}r Turn", so the player 1 name "You" reads "Your Turn", while
			// player 2 uses "{0}'s Turn" and reads "Comp's Turn".
			GUI.Button(new Rect(x, y, width, height), string.Format("{0}r Turn", MarblesMessageManager.mPlayer1Name));
		}
		else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player2Turn
				|| MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player2PreShooting
				|| MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player2Shooting)
		{
			// Display Text Messate window
			width = 170; height = 30;
			x = (Screen.width - width) / 2;
			y = 0;
			GUI.Button(new Rect(x, y, width, height), string.Format("{0}'s Turn", MarblesMessageManager.mPlayer2Name));
		}
	}
}
