/*
 * The waiting phase of the fishing game. The fish pulls the progress back every frame, and each
 * click on the wait button counts as line tension and flashes the line highlight. If the clicks
 * reach clicksUntilSnap, the game is lost. Otherwise, after a random wait between the configured
 * minimum and maximum, the game switches to click-to-reel.
 */
using UnityEngine;

public class WaitState : IFishingGameState
{
	FishingGame mFishGame;

	CharacterAnimations mCharAnim;

	float mTimer;
	float mWaitTime;

	public WaitState(FishingGame fishGame)
	{
		mFishGame = fishGame;

		mCharAnim = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();
	}

	#region IFishingGameState implementation
	public void BeginState ()
	{
		// The tension count restarts each time this state is entered.
		mFishGame.config.lineTensionClicks = 0;

		mFishGame.config.reelWaitWidget.visible = true;
		mFishGame.config.reelWaitButton.visible = true;
		mFishGame.config.waitText.visible = true;

		// Show All the text labels containing the word "wait"
		foreach (UIBitmapFont bm in mFishGame.config.instructionText) 
		{
			if(bm.name.Contains ("Wait"))
			{
				bm.visible = true;
			}
			else
			{
				bm.visible = false;
			}
		}

		USEventListener el = mFishGame.config.reelWaitButton.AddScript<USEventListener>();
		el.onMouseClick = OnWaitClicked;

		mTimer = Time.time;
		// The wait is measured from Time.time at entry and is picked again on every entry.
		mWaitTime = Random.Range(mFishGame.config.minWaitTime, mFishGame.config.maxWaitTime);

		mCharAnim.PlayAnimation("fishingIdle001", 0.0f, WrapMode.Loop);
		mFishGame.SyncAction("ItemAction", "fishingIdle001", false, false);
		mFishGame.AnimateFish("idle001");

	}

	public void EndState ()
	{
		mFishGame.config.reelWaitWidget.visible = false;
		mFishGame.config.reelWaitButton.visible = false;
		mFishGame.config.waitText.visible = false;

		mFishGame.config.lineHighlight.visible = false;
	}

	public void OnUpdate ()
	{
		// Example: a pullback of 5 per second at a frame deltaTime of 0.0167 removes about 0.083
		// progress; FishingGame.Update clamps the total at zero.
		float pullBackAmount = -mFishGame.config.fishConstantPullback * Time.deltaTime;
		mFishGame.config.fishProgress += pullBackAmount;

		// The snap check comes before the timer, so the loss takes precedence when both are due in
		// the same frame.
		if(mFishGame.config.lineTensionClicks >= mFishGame.config.clicksUntilSnap)
		{
			mFishGame.LoseGame();
			return;
		}

		if(Time.time > mTimer + mWaitTime)
		{
			mFishGame.SwitchGameState(FishingGame.GameState.ClickToReel);
		}
	}
	#endregion

	private void OnWaitClicked(UIWidget widget, KeyCode key, Vector2 pos)
	{
		mFishGame.config.lineTensionClicks++;
		SoundManager.Instance.Play("SFX_wait", SoundManager.VolumeSource.Sounds);

		mCharAnim.PlayAnimation("fishingReeling001", 0.0f, WrapMode.Once);
		mFishGame.SyncAction("ItemAction", "fishingReeling001", false, false);

		mFishGame.AnimateFish("resist001");

		mFishGame.config.lineHighlight.visible = true;
		// Starts a single highlight pulse from 0 to 1 and back.
		mFishGame.LineFeedback(false);
	}
}
