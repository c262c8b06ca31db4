/// <summary>
/// Marbles as a mini game: the game runs itself from its scene (MarblesMainMonoBehavior drives the
/// managers, MarblesDrawGuiScript draws the scores), so this state only counts points and clears
/// the marbles and scores when the game ends.
/// </summary>
public class MarblesGameMiniGame : BaseMiniGame
{
	private int mGetPoint;

	public override void OnFixedUpdate()
	{
	}

	public override void OnLateUpdate()
	{
	}

	public override void OnUpdate()
	{
	}

	public override void OnOnGUI()
	{
	}

	public override void CallAnyFunc(params object[] args)
	{
	}

	public override void EnterGame(params object[] args)
	{
		mGetPoint = 0;
	}

	public override void StartGame(params object[] args)
	{
	}

	public override void ReStartGame(params object[] args)
	{
		mGetPoint = 0;
		ResetMarbles();
	}

	public override void GetPoint(params object[] args)
	{
		mGetPoint += (int)args[0];
	}

	public override void WinGame(params object[] args)
	{
	}

	public override void TieGame(params object[] args)
	{
	}

	public override void LoseGame(params object[] args)
	{
	}

	public override void EndGame(params object[] args)
	{
		ResetMarbles();
	}

	public override void ExitGame(params object[] args)
	{
		ResetMarbles();
	}

	private void ResetMarbles()
	{
		MarblesSingleton<MarbleManager>.Instance.Reset();
		MarblesSingleton<MarblesScoreManager>.Instance.Reset();
		MarblesSingleton<MarblesGameManager>.Instance.gameStatus = MarblesGameManager.GameStatus.Initial;
	}
}
