/*
 * Wraps a MicroGameBehaviour as a microgame and holds its configuration. Win, Lose and End each
 * call EndGame first, then report a MicrogameResult to mFinishCallback.
 */
using UnityEngine;

public partial class MicroGameStarter<T> : IMicrogameBase<IMicrogameResult, IMicrogameConfiguration> where T : MicroGameBehaviour
{
	private T game;

	private NixRandomizer mNixRandomizer = new NixRandomizer();

	private IMicrogameConfiguration config;

	private CallbackDelegate<IMicrogameResult> mFinishCallback;

	public IMicrogameConfiguration MicrogameConfiguration
	{
		get
		{
			return config;
		}
	}

	public MicroGameStarter()
	{
		config = new MicrogameConfiguration();
	}

	public void Initialize(IMicrogameConfiguration pMicrogameConfiguration)
	{
		// A null argument is replaced by a default configuration instead of being stored.
		config = pMicrogameConfiguration ?? new MicrogameConfiguration();
	}

	public void Win(string mess)
	{
		EndGame();
		mFinishCallback(new MicrogameResult
		{
			HasWon = true
		});
	}

	public void End()
	{
		End(null);
	}

	public void Lose(string image)
	{
		EndGame();
		mFinishCallback(new MicrogameResult
		{
			HasWon = false
		});
	}

	/// <summary>
	/// Reports an aborted game, so only WasAborted is set on the result.
	/// </summary>
	public void End(string image)
	{
		EndGame();
		mFinishCallback(new MicrogameResult
		{
			WasAborted = true
		});
	}
}
