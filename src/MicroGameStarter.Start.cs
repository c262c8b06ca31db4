using UnityEngine;

/// <summary>
/// Starting and ending the game: Start builds the T component on a new object, hands it the
/// configuration and listens for its win, lose and abort messages and a task's quit; EndGame stops
/// listening.
/// </summary>
public partial class MicroGameStarter<T>
{
	public void Start(CallbackDelegate<IMicrogameResult> pOnMicrogameFinished)
	{
		mFinishCallback = pOnMicrogameFinished;

		// The game sets its messages in Awake, which runs when the component is added; the HUD, the
		// player's resume and a mob quest find it by its name (HUDManager.cs:2627, USResumePlayer.cs:101,
		// MobquestController.cs:835).
		game = new GameObject("microGame").AddComponent<T>();
		game.SendMessage("SetConfiguration", config, SendMessageOptions.DontRequireReceiver);

		NotificationService<string>.AddListener(game.winMessage, Win);
		NotificationService<string>.AddListener(game.loseMessage, Lose);
		NotificationService<string>.AddListener(game.abortMessage, End);
		// A task quit (the job frame's close) closes the game (MicroGameBehaviour.cs:565).
		NotificationService<string>.AddListener(MicroGameBehaviour.quitMessage, game.CloseMG);

		mNixRandomizer.Start(typeof(T).ToString());
	}

	/// <summary>
	/// Stops listening before the finish callback runs, so the abort a lost game sends while
	/// closing is not reported a second time.
	/// </summary>
	private void EndGame()
	{
		mNixRandomizer.Stop();

		if (game != null)
		{
			NotificationService<string>.RemoveListener(game.winMessage, Win);
			NotificationService<string>.RemoveListener(game.loseMessage, Lose);
			NotificationService<string>.RemoveListener(game.abortMessage, End);
			NotificationService<string>.RemoveListener(MicroGameBehaviour.quitMessage, game.CloseMG);
			game = null;
		}
	}
}
