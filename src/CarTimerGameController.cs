using UnityEngine;
using System.Collections;

/// <summary>
/// Clock of the driving game: counts the start lights down (3, 2, 1, go) on the mini game's
/// starter UI, times the run, and on a win picks the medal by the run time (gold, silver, bronze
/// under their time limits), counts it in medals and adds its coins to the coins collected.
/// </summary>
public class CarTimerGameController : MonoBehaviour
{
	public static CarTimerGameController Instance;

	public bool isStandAloneMode = true;

	/// <summary>
	/// Seconds shown on each start light.
	/// </summary>
	public float countdownStep = 1.0f;

	/// <summary>
	/// Time limits, in seconds, for bronze, silver and gold (index as medalEarned).
	/// </summary>
	public float[] medalTimes = new float[] { 120f, 90f, 60f };

	/// <summary>
	/// Coins added for bronze, silver and gold.
	/// </summary>
	public int[] medalCoins = new int[] { 5, 10, 20 };

	/// <summary>
	/// Medals won so far: bronze, silver, gold.
	/// </summary>
	public int[] medals = new int[3];

	/// <summary>
	/// The medal of the last win: 0 bronze, 1 silver, 2 gold, -1 none.
	/// </summary>
	public int medalEarned = -1;

	public int coinsCollected = 0;
	public int totalCoinsWithMedals = 0;

	private bool mRunning = false;
	private float mStartTime;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// A new run: everything of the last one is cleared and the start lights count down.
	/// </summary>
	public void StartCountDown()
	{
		StopAllCoroutines();
		mRunning = false;
		medalEarned = -1;
		coinsCollected = 0;
		totalCoinsWithMedals = 0;
		WaitBeforeCoundtownEnd();
	}

	/// <summary>
	/// Shows the start lights one step at a time; the run's clock starts at "go".
	/// </summary>
	public void WaitBeforeCoundtownEnd()
	{
		StartCoroutine(CountDown());
	}

	private IEnumerator CountDown()
	{
		for (int light = 3; light >= 0; light--)
		{
			MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_SHOWSTARTERUI, true, light);
			yield return new WaitForSeconds(countdownStep);
		}
		MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_SHOWSTARTERUI, false, 0);
		mStartTime = Time.time;
		mRunning = true;
	}

	/// <summary>
	/// Seconds since "go" (0 before the run starts).
	/// </summary>
	public float runTime
	{
		get { return mRunning ? Time.time - mStartTime : 0f; }
	}

	/// <summary>
	/// Ends the run: the best medal whose time limit the run beat, its count and its coins.
	/// </summary>
	public void Win()
	{
		float time = runTime;
		mRunning = false;
		medalEarned = -1;
		for (int i = medalTimes.Length - 1; i >= 0; i--)
		{
			if (time <= medalTimes[i])
			{
				medalEarned = i;
				break;
			}
		}
		totalCoinsWithMedals = coinsCollected;
		if (medalEarned >= 0)
		{
			medals[medalEarned]++;
			totalCoinsWithMedals += medalCoins[medalEarned];
		}
	}
}
