/*
 * Decides per game session whether a screen nix appears and when. Start rolls once against the
 * resolved probability and, on success, listens for frame updates and ReadyForNix. mStartTime
 * serves as both the running flag and the timer origin. Once ReadyForNix supplies a handler,
 * FrameUpdate waits out the generation delay and then rolls the generation chance; one success
 * spawns a nix through NixManager and drops the handler.
 */
using UnityEngine;

public class NixRandomizer
{
	public delegate void NixActionHandler();
	
	private float mStartTime;
	private float mGameNixGenerationDelay;
	private float mGameNixGenerationChance;
	
	private NixActionHandler mNixActionHandler;
	
	public NixRandomizer() 
	{
	}
	
	public void Start(string gameType)
	{
		float nixProbability = 0.0f;
		
		InitializeParameters(gameType, out nixProbability);

		if (Random.Range(0.0f, 1.0f) <= nixProbability) 
		{
			mStartTime = Time.time;

			NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
			NotificationService<NixActionHandler>.AddListener("ReadyForNix", ReadyForNix);
		}
	}
	
	public void Stop()
	{
		if (mStartTime > 0.0f)
		{
			mStartTime = 0.0f;

			NotificationService<bool>.Notify("RemoveNix", false);
			NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
			NotificationService<NixActionHandler>.RemoveListener("ReadyForNix", ReadyForNix);
		}
	}
	
	public void Generate(NixActionHandler nixActionHandler)
	{
		NixManager.Instance.SpawnGameNix(nixActionHandler);
	}
	
	private void InitializeParameters(string gameType, out float nixProbability)
	{
		NixManager.Instance.GetGameNixParameters(gameType, out nixProbability, out mGameNixGenerationDelay, out mGameNixGenerationChance);
	}
	
	private void FrameUpdate(float deltaTime)
	{
		// A failed roll or a disallowed menu restarts the delay, so with delay 5 and chance 0.25 a
		// roll happens about every 5 seconds until one succeeds.
		if (mNixActionHandler != null && mStartTime > 0.0f && Time.time - mStartTime > mGameNixGenerationDelay)
		{	
			if (NixManager.Instance.IsGameNixAllowed() && Random.Range(0.0f, 1.0f) <= mGameNixGenerationChance)
			{
				NixManager.Instance.SpawnGameNix(mNixActionHandler);
				mNixActionHandler = null;
			}
			else
			{
				mStartTime = Time.time;
			}
		}
	}
	
	private void ReadyForNix(NixActionHandler nixActionHandler)
	{
		mNixActionHandler = nixActionHandler;
		
		if (mNixActionHandler != null)
		{
			mStartTime = Time.time;
		}
		else
		{
			// A null handler asks listeners to remove the nix instead of starting the timer.
			NotificationService<bool>.Notify("RemoveNix", true);
		}
	}
}
