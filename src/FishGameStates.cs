/*
 * Runs a fishing minigame as a set of state objects that all read and write one shared
 * FishGameConfig through mFishGame.config. Each state shows its widgets, hooks a click listener
 * and starts animations in BeginState, then advances timers and decides transitions in OnUpdate.
 * Reeling moves fishProgress: at 0 or below it switches to escaping, at 100 or above to catching.
 * A click while escaping returns to reeling. A click while catching wins. Running out either timer
 * loses the game.
 */
using System.Collections.Generic;
using UnityEngine;

#region Base state interface

/// <summary>
/// Each state sets up in BeginState, works per frame in OnUpdate and undoes part of its setup in
/// EndState.
/// </summary>
public interface IFishingGameState
{
	void BeginState();
	void EndState();
	void OnUpdate();
}

#endregion

#region Click to Reel state class
public class ClickToReelState : IFishingGameState
{
	/// <summary>
	/// Seconds after the last reel click during which the player still counts as clicking; a click
	/// at t=5.0 keeps mClicking true until t=6.0.
	/// </summary>
	const float mClickingTime = 1;
	const float mFlashTime = 0.2f;
	
	FishingGame mFishGame;
	CharacterAnimations mCharAnim;
	UIWidget mFlashWidget;
	float mLastClickTime;
	float mNextTugTime;
	float mNextWaitTime;
	bool mClicking;
	/// <summary>
	/// The previous frame's mClicking, so OnUpdate reacts only on frames where clicking starts or
	/// stops.
	/// </summary>
	bool mLastClickState;
	int mButtonFlashCount;
	float mNextFlashTime;
	
	public ClickToReelState(FishingGame fishGame)
	{
		mFishGame = fishGame;
		// Caches the animator of whichever avatar is active when the state is constructed.
		mCharAnim = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();
	}
	
	public void BeginState()
	{
		mClicking = false;
		mLastClickState = false;
		mLastClickTime = Time.time;
		mNextTugTime = Time.time + mFishGame.config.tugInterval;
		mNextWaitTime = Time.time + mFishGame.config.waitInterval;
		// Four toggles, mFlashTime apart, make the reel text blink hidden, shown, hidden, shown,
		// ending visible because it is set visible below.
		mButtonFlashCount = 4;
		mNextFlashTime = Time.time + mFlashTime;
		
		mFishGame.config.reelWaitWidget.visible = true;
		mFishGame.config.waitText.visible = false;
		mFishGame.config.reelText.visible = true;
		mFishGame.config.reelClickButton.visible = true;
		mFishGame.config.catchWidget.visible = false;
		mFishGame.config.catchTimerLabel.visible = false;
		mFishGame.config.escapeTimerLabel.visible = false;
		
		// Shows only instruction widgets whose name contains "Reel"; the last match becomes the
		// widget that blinks.
		foreach (UIBitmapFont widget in mFishGame.config.instructionText)
		{
			if (widget.name.Contains("Reel"))
			{
				mFlashWidget = widget;
				widget.visible = true;
			}
			else
			{
				widget.visible = false;
			}
		}
		
		// A listener is added on each entry; EndState removes it so reel clicks stop reaching this
		// state.
		USEventListener listener = mFishGame.config.reelClickButton.AddScript<USEventListener>();
		listener.onMouseClick = OnReelClicked;
		
		mCharAnim.PlayAnimation("fishingFishPulling001", 0, WrapMode.Loop);
		mFishGame.SyncAction("ItemAction", "fishingFishPulling001", false, false);
		mFishGame.AnimateFish("fastSwim001");
	}

	public void EndState()
	{
		mButtonFlashCount = 0;
		mFishGame.config.reelWaitWidget.visible = false;
		mFishGame.config.reelClickButton.visible = false;
		mFishGame.config.reelText.visible = false;
		mFishGame.config.reelClickButton.RemoveScript<USEventListener>();
		SoundManager.Instance.Stop("SFX_reel_in_loop");
	}
	
	public void OnUpdate()
	{
		// Clicking is inferred from timing: any click within the last mClickingTime seconds keeps
		// mClicking true.
		if ((Time.time - mLastClickTime) > mClickingTime)
		{
			mClicking = false;
		}
		else
		{
			mClicking = true;
		}
		
		if (mButtonFlashCount > 0 && Time.time >= mNextFlashTime)
		{
			mButtonFlashCount--;
			mNextFlashTime = Time.time + mFlashTime;
			mFlashWidget.visible = !mFlashWidget.visible;
		}
		
		// The constant pullback scales with Time.deltaTime. At a pullback of 10 and 60 frames per
		// second, about 0.17 is lost per frame, or 10 per second.
		float fishPullAmount = 0;
		fishPullAmount += -mFishGame.config.fishConstantPullback * Time.deltaTime;
		
		if (mClicking)
		{
			// Only the transition into clicking starts the reeling animation and the looping reel
			// sound, so they are not restarted every frame.
			if (!mLastClickState)
			{
				//We began to click
				mCharAnim.PlayAnimation("fishingReeling001", 0, WrapMode.Loop);
				mFishGame.SyncAction("ItemAction", "fishingReeling001", false, false);
				mFishGame.AnimateFish("resist001");
				
				SoundManager.Instance.Play("SFX_reel_in_start");
				SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_reel_in_loop"), SoundManager.VolumeSource.Sounds, true);
			}
		}
		else
		{
			if (mLastClickState)
			{
				//We stopped clicking
				mCharAnim.PlayAnimation("fishingFishPulling001", 0, WrapMode.Loop);
				mFishGame.SyncAction("ItemAction", "fishingFishPulling001", false, false);
				mFishGame.AnimateFish("fastSwim001");
				SoundManager.Instance.Stop("SFX_reel_in_loop");
				SoundManager.Instance.Play("SFX_reel_in_release");
			}
		}

		mLastClickState = mClicking;
		
		// The fish gets one tug chance every tugInterval seconds. The integer Random.Range(1, 100)
		// yields 1 to 99, so with tugChance 30 the rolls 1 to 29 tug. A tug removes tugDistance at
		// once.
		if (Time.time > mNextTugTime)
		{
			mNextTugTime = Time.time + mFishGame.config.tugInterval;
			int tug = Random.Range(1, 100);
			if (tug < mFishGame.config.tugChance)
			{
				//Tugged thefish pole
				fishPullAmount += -mFishGame.config.tugDistance;
				SoundManager.Instance.Play("SFX_tug_short");				
			}
		}
		
		// A wait check runs every waitInterval on the same 1 to 99 roll. After a switch to Wait,
		// the rest of this update still runs and applies the pull below.
		if (Time.time > mNextWaitTime)
		{
			int wait = Random.Range(1, 100);
			if (wait < mFishGame.config.waitChance)
			{
				mFishGame.SwitchGameState(FishingGame.GameState.Wait);
			}
			mNextWaitTime = Time.time + mFishGame.config.waitInterval;
		}
		
		// Clicks add reelStrength directly in OnReelClicked; this line applies only the pullback
		// and any tug.
		mFishGame.config.fishProgress += fishPullAmount;
		
		if (mFishGame.config.fishProgress <= 0)
		{
			mFishGame.SwitchGameState(FishingGame.GameState.Escape);
		}
		else if (mFishGame.config.fishProgress >= 100)
		{
			mFishGame.SwitchGameState(FishingGame.GameState.Catch);
		}
	}
	
	/// <summary>
	/// Each click adds reelStrength at once, refreshes mLastClickTime so OnUpdate counts the player
	/// as clicking, and spins the reel graphic.
	/// </summary>
	void OnReelClicked (UIWidget widget, KeyCode key, Vector2 pos)
	{
		mFishGame.config.fishProgress += mFishGame.config.reelStrength;
		mLastClickTime = Time.time;
		mFishGame.RotateReelUI();
	}
}
#endregion

#region Catch state class
public class CatchState : IFishingGameState
{
	CharacterAnimations mCharAnim;
	FishingGame mFishGame;
	
	public CatchState(FishingGame fishGame)
	{
		mFishGame = fishGame;
		mCharAnim = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();
	}
	
	public void BeginState()
	{
		// Resets the shared timer so each catch window starts full.
		mFishGame.config.catchTimer = 0;
		mFishGame.config.catchTimerLabel.visible = true;
		mFishGame.config.catchWidget.visible = true;
		
		foreach (UIBitmapFont widget in mFishGame.config.instructionText)
		{
			if (widget.name.Contains("Catch"))
			{
				widget.visible = true;
			}
			else
			{
				widget.visible = false;
			}
		}
		
		USEventListener listener = mFishGame.config.catchButton.AddScript<USEventListener>();
		listener.onMouseClick = OnCatchClicked;
		
		mCharAnim.PlayAnimation("fishingIdle001", 0, WrapMode.Loop);
		mFishGame.SyncAction("ItemAction", "fishingIdle001", false, false);
		mFishGame.AnimateFish("idle001");
	}
			
	public void EndState()
	{
		mFishGame.config.catchWidget.visible = false;
		mFishGame.config.catchTimerLabel.visible = false;
	}
	
	public void OnUpdate()
	{
		mFishGame.config.catchTimer += Time.deltaTime;
		// The remaining time is truncated toward zero: with catchTime 5 and 1.3 seconds elapsed,
		// the label reads 3.
		int time = (int)(mFishGame.config.catchTime - mFishGame.config.catchTimer);
		mFishGame.config.catchTimerLabel.SetChars(time.ToString());
		
		// Letting the timer reach catchTime without a click loses the game.
		if(mFishGame.config.catchTimer >= mFishGame.config.catchTime)
		{
			mFishGame.LoseGame();
		}		
	}
	
	void OnCatchClicked (UIWidget widget, KeyCode key, Vector2 pos)
	{
		SoundManager.Instance.Play("SFX_tug_long");
		mFishGame.WinGame();
	}
}
#endregion

#region Escape state class
public class EscapingState : IFishingGameState
{
	FishingGame mFishGame;
	CharacterAnimations mCharAnim;
	
	public EscapingState(FishingGame fishGame)
	{
		mFishGame = fishGame;
		mCharAnim = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();
	}
	
	public void BeginState()
	{
		// Gives the player escapeTime seconds, counted down and shown the same way as the catch
		// timer.
		mFishGame.config.escapeTimer = 0;
		mFishGame.config.reelWaitWidget.visible = true;
		mFishGame.config.escapeTimerLabel.visible = true;
		mFishGame.config.reelClickButton.visible = true;
		mFishGame.config.reelText.visible = true;
		
		foreach (UIBitmapFont widget in mFishGame.config.instructionText)
		{
			if (widget.name.Contains("Reel"))
			{
				widget.visible = true;
			}
			else
			{
				widget.visible = false;
			}
		}
		USEventListener listener = mFishGame.config.reelClickButton.AddScript<USEventListener>();
		listener.onMouseClick = OnReelClicked;
		
		mCharAnim.PlayAnimation("fishingFishPulling001", 0, WrapMode.Loop);
		mFishGame.SyncAction("ItemAction", "fishingFishPulling001", false, false);
		mFishGame.AnimateFish("resist001");
	}
	
	public void EndState()
	{
		mFishGame.config.reelClickButton.RemoveScript<USEventListener>();
		mFishGame.config.escapeTimerLabel.visible = false;
	}
	
	public void OnUpdate()
	{
		mFishGame.config.escapeTimer += Time.deltaTime;
		int time = (int)(mFishGame.config.escapeTime - mFishGame.config.escapeTimer);
		mFishGame.config.escapeTimerLabel.SetChars(time.ToString());
		
		if(mFishGame.config.escapeTimer >= mFishGame.config.escapeTime)
		{
			mFishGame.LoseGame();
		}
	}
	
	/// <summary>
	/// One click is enough to return to reeling. If progress is still 0 or below after adding
	/// reelStrength, ClickToReelState's next update sends it straight back here.
	/// </summary>
	void OnReelClicked (UIWidget widget, KeyCode key, Vector2 pos)
	{
		mFishGame.config.fishProgress += mFishGame.config.reelStrength;
		mFishGame.RotateReelUI();
		
		mFishGame.SwitchGameState(FishingGame.GameState.ClickToReel);
	}
}
#endregion

#region Fishing game config

/// <summary>
/// The states share this object through mFishGame.config. It holds widget references, live values
/// such as fishProgress and the two timers, and tuning numbers.
/// </summary>
public class FishGameConfig 
{
	//Involved widgets
	public List<UIBitmapFont> instructionText = new List<UIBitmapFont>();
	public UIButton reelClickButton;
	public UIButton reelWaitButton;
	public UIWidget reelWaitWidget;
	public UIButton catchButton;
	public UIWidget catchWidget;
	public UITextArea reelText;
	public UITextArea waitText;
	public UIBitmapFont catchTimerLabel;
	public UIBitmapFont escapeTimerLabel;
	public UISubPicture fishingLine;
	public UISubPicture lineHighlight;
	public UISubPicture backgroundWidget;
	public UISubPicture foregroundWidget;
	public UISubPictureRotated reelGraphic;
	public UISubPictureRotated reelWheel;
	public UIRenderTexture fishTexture;
	
	//Current config state
	public int lineTensionClicks;
	/// <summary>
	/// Seconds elapsed in the current escape; reset in EscapingState.BeginState and compared with
	/// escapeTime.
	/// </summary>
	public float escapeTimer;
	public float catchTimer;
	/// <summary>
	/// Reel progress that ClickToReelState checks against 0 and 100 every frame.
	/// </summary>
	public float fishProgress;
	public Color fishTint;
	
	//user config
	public int clicksUntilSnap;
	public float reelStrength; //How much progress each reel in closes
	
	//Fish config
	public GameObject fishAsset;
	public string fishType;
	/// <summary>
	/// Compared against a roll of 1 to 99, so values above 99 make every check tug and values of 1
	/// or less never tug.
	/// </summary>
	public float tugChance; //Percent chance the fish will tug on the fish pole
	public float tugInterval; //How often the fish has the oppertunity to tug
	public float tugDistance; //How far the fish pulls back on the tug
	public float escapeTime; //How long the user has to get control of the fish when it beigns to escape
	public float catchTime; //How long before the fish stops struggling and allows the fish to be caught
	public float fishResistance; //How strong the fish is at dragging you away
	public float fishStartDistance; //How far the fish starts from you
	/// <summary>
	/// Uses the same roll as tugChance, so the same limits apply.
	/// </summary>
	public float waitChance; //Percent chance the fisher will silently pause to wait
	public float waitInterval; //How often the fisher has the oppertunity to pause
	public float minWaitTime; //Minimum pause duration
	public float maxWaitTime; //Maximimum pause duration
	/// <summary>
	/// Progress lost per second while reeling, applied every frame scaled by Time.deltaTime.
	/// </summary>
	public float fishConstantPullback;
}
#endregion
