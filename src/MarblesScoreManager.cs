/// <summary>
/// Keeps two players' running Marbles scores, each raised by the score added, and zeroes both
/// together in Reset.
/// </summary>
public class MarblesScoreManager : MarblesSingleton<MarblesScoreManager>
{
	public int scorePlayer1 = 0;
	public int scorePlayer2 = 0;

	public MarblesScoreManager()
	{
	}

	public void AddScoreForPlayer1(int score)
	{
		scorePlayer1 += score;
	}

	public void AddScoreForPlayer2(int score)
	{
		scorePlayer2 += score;
	}

	public void Reset()
	{
		scorePlayer1 = 0;
		scorePlayer2 = 0;
	}
}
