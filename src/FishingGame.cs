/*
 * Runs a fishing minigame as a state machine. Init builds one object for each of four states,
 * spawns a tinted fish model and renders it with its own orthographic camera into a 128x128 render
 * texture shown in the UI, then enters the click-to-reel state. Each frame, Update lets the
 * current state run, clamps config.fishProgress at zero, turns it into a pixel offset along the
 * fishing line, and uses iTween to move the fish image and line toward that offset. The states
 * drive play by calling SwitchGameState, WinGame, LoseGame, AnimateFish and LineFeedback, and the
 * outcome is posted through NotificationService messages.
 */
using UnityEngine;
using System.Collections;

public class FishingGame : MonoBehaviour {

	public enum GameState
	{
		Catch,
		ClickToReel,
		Escape,
		Wait
	};

	/// <summary>
	/// Progress value that maps to the full pixel width of the fishing line; GetLinePosition
	/// divides by it.
	/// </summary>
	private const float mTotalDistance = 100.0f;  // in fish units
	private const float mTweenTime = 0.3f;

	public FishGameConfig config;

	/// <summary>
	/// Null after WinGame or LoseGame, so Update stops running state logic from then on.
	/// </summary>
	IFishingGameState mCurrentGameState;
	ClickToReelState mReelClickState;
	WaitState mWaitState;
	EscapingState mEscapingState;
	CatchState mCatchState;

	// optimization, preset the start/end line positions
	private Vector2 mLineLeft;
	private Vector2 mLineRight;
	private GameObject mFish;
	private GameObject mFishCam;
	private RenderTexture mRenderTexture;

	/// <summary>
	/// Update compares against this so a new tween starts only when the target position changes.
	/// </summary>
	private float mLastLinePosition = 0.0f;

	private const float mRotateValue = 45;

	/// <summary>
	/// Update returns early until Init has built the states, fish and camera.
	/// </summary>
	bool mInit = false;

	public void SyncAction(string actionName, string parameters, bool isState, bool clearState)
	{
		SyncManager.Instance.SyncActionNotify(null, null, null, actionName, parameters, null, null, isState, clearState);
	}

	public void WinGame()
	{
		// Ends the running state and leaves none active, so no state logic runs during the catch
		// animation.
		SwitchState(null);
		// PlayAnimation waits for the clip length before it posts WinFishingGame.
		StartCoroutine(PlayAnimation("fishingCatch001", true, WrapMode.Once));
		SyncAction ("ItemAction", "fishingCatch001", false, false);
	}

	public void LoseGame()
	{
		SwitchState(null);
		NotificationService<string>.Notify("LoseFishingGame", string.Empty);
	}

	public void AnimateFish(string clipName)
	{
		// The fish is null before Init and after OnDestroy.
		if(mFish == null)
		{
			return;
		}

		Animation anim = mFish.GetComponent<Animation>();
		anim.CrossFade(clipName);
	}

	public void LineFeedback(bool reverse)
	{
		// A forward pass fades the highlight alpha from 0 to 1 in 0.1 s, then ReverseLineTween
		// runs the reverse pass from 1 to 0. The reverse pass adds no oncomplete, so each call
		// makes one pulse.
		Hashtable hash = new Hashtable();

		float from;
		float to;
		if (reverse) {
			from = 1f;
			to = 0f;
		} else {
			from = 0f;
			to = 1f;
			hash.Add("oncomplete", "ReverseLineTween");
		}
		
		hash.Add("name", "tension");
		hash.Add("from", from);
		hash.Add("to", to);
		hash.Add("time", 0.1f);
		hash.Add ("onupdate", "UpdateLineTweenValue");
		hash.Add("easetype", iTween.EaseType.linear);
		
		if (gameObject != null) {
			iTween.ValueTo(gameObject, hash);
		}
	}

	public void SwitchGameState(GameState state)
	{
		// Enum values not listed here leave the current state unchanged.
		switch (state) {
		case GameState.Catch:
			SwitchState(mCatchState);
			break;
		case GameState.ClickToReel:
			SwitchState(mReelClickState);
			break;
		case GameState.Escape:
			SwitchState(mEscapingState);
			break;
		case GameState.Wait:
			SwitchState(mWaitState);
			break;
		}
	}

	public void RotateReelUI()
	{
		Hashtable hash = new Hashtable();
		hash.Add("name", "reeling");
		// Each call turns the reel 45 degrees from its current rotation over 0.1 s, and
		// UpdateReelTweenValue applies the value to both the graphic and the wheel.
		hash.Add("from", config.reelGraphic.rotation);
		hash.Add("to", (config.reelGraphic.rotation + mRotateValue));
		hash.Add("time", 0.1f);
		hash.Add ("onupdate", "UpdateReelTweenValue");
		hash.Add("easetype", iTween.EaseType.linear);

		if (gameObject != null) {
			iTween.ValueTo(gameObject, hash);
		}
	}

	IEnumerator PlayAnimation(string clipName, bool wait, WrapMode wrapMode)
	{
		yield return StartCoroutine(Animate(clipName, wait, wrapMode));

		NotificationService<string>.Notify("WinFishingGame", string.Empty);
	}

	IEnumerator Animate(string clipName, bool wait, WrapMode wrapMode)
	{
		CharacterAnimations mCharAnim = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();
		// The returned clip length is how long the coroutine waits when wait is true.
		float clipLength = mCharAnim.PlayAnimation(clipName, 0.0f, wrapMode);

		if(wait)
			yield return new WaitForSeconds(clipLength);
	}

	public void Init()
	{
		// The states must exist before the SwitchState call at the end of Init.
		mReelClickState = new ClickToReelState(this);
		mWaitState = new WaitState(this);
		mEscapingState = new EscapingState(this);
		mCatchState = new CatchState(this);

		config.fishProgress = config.fishStartDistance;
		mLastLinePosition = config.fishProgress;

		// The fish shares this object's parent, not this object.
		mFish = GameObject.Instantiate(config.fishAsset);
		mFish.transform.parent = transform.parent;

		Renderer childRenderer = mFish.GetComponentInChildren<Renderer>();
		// The tint goes on the material of the first renderer found in the fish's children.
		childRenderer.material.color = config.fishTint;

		// Moves the fish and all its descendants to the Hidden layer, so the fish camera's culling
		// mask sees only the fish.
		ChangeLayerInChildren(mFish, RaycastLayer.Hidden);

		mLineLeft = new Vector2(config.fishingLine.region.left.mAbsolute, config.fishingLine.region.bottom.mAbsolute);
		mLineRight = new Vector2(config.fishingLine.region.right.mAbsolute, config.fishingLine.region.bottom.mAbsolute);

		// Holds 128x128 colour with a 32-bit depth buffer; UpdateTweenValue sizes the fish image
		// to this 128-pixel width.
		mRenderTexture = new RenderTexture(128, 128, 32);
		mRenderTexture.name = "FishRenderTexture";
		
		mFishCam = new GameObject("Fish Camera");
		mFishCam.transform.parent = transform.parent;

		Camera fcam = mFishCam.AddComponent<Camera>();
		fcam.targetTexture = mRenderTexture;
		fcam.clearFlags = CameraClearFlags.Color;
		// A single-bit mask, so the camera draws only the Hidden layer.
		fcam.cullingMask = 1 << RaycastLayer.Hidden;
		fcam.nearClipPlane = 0.1f;
		// The fish sits 1 unit away from the camera, inside the 0.1 to 2.0 clip range.
		fcam.farClipPlane = 2.0f;

		// Puts the camera 1 unit along the fish's local right axis, facing the fish.
		Vector3 fishcampos = mFish.transform.position + mFish.transform.right * 1.0f;
		
		fcam.transform.position = fishcampos;
		fcam.transform.LookAt(mFish.transform);

		fcam.orthographic = true;
		// Gives a view 0.66 units tall.
		fcam.orthographicSize = 0.33f;

		// Lowers the camera 0.06 units after LookAt without turning it, so the view direction
		// stays the same and the fish sits slightly higher in the frame.
		fishcampos -= Vector3.up * 0.06f;
		fcam.transform.position = fishcampos;

		// Fills the render texture right away, before it is handed to the UI image.
		fcam.Render();

		config.fishTexture.texture = mRenderTexture;

		SwitchState(mReelClickState);

		mInit = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if(!mInit)
			return;

		if(mCurrentGameState != null)
			mCurrentGameState.OnUpdate();

		// States such as WaitState subtract progress each frame; clamping here keeps the line
		// offset from going negative.
		if(config.fishProgress < 0.0f)
			config.fishProgress = 0.0f;

		float currentLinePos = GetLinePosition(config.fishProgress);

		// Tweens from the previous position to the new one over 0.3 s with the "fishing" tween;
		// UpdateTweenValue applies each value.
		if(currentLinePos != mLastLinePosition)
		{
			Hashtable hash = new Hashtable();
			
			hash.Add("name", "fishing");
			hash.Add("from", mLastLinePosition);
			hash.Add("to", (currentLinePos));
			hash.Add("time", mTweenTime);
			hash.Add ("onupdate", "UpdateTweenValue");
			hash.Add("easetype", iTween.EaseType.linear);
			
			if (gameObject != null) {
				iTween.ValueTo(gameObject, hash);
			}
			
			mLastLinePosition = currentLinePos;
		}
	}

	void OnDestroy()
	{
		mRenderTexture.Release();

		Destroy(mFish);
		Destroy (mFishCam);

		mRenderTexture = null;
		mFish = null;
		mFishCam = null;
	}

	// Callback functions for the itweens
	private void UpdateTweenValue(float value)
	{
		// The fish image spans value to value+128, and the line and highlight start at value+64,
		// the image's centre. For example, value 100 puts the image at 100 to 228 and the line's
		// left edge at 164.
		config.fishTexture.region.SetLeft(0, value);
		config.fishTexture.region.SetRight(0, value + 128);

		config.fishingLine.region.SetLeft(0, value + 64);
		config.lineHighlight.region.SetLeft(0, value + 64);
	}

	private void UpdateReelTweenValue(float value)
	{
		config.reelGraphic.rotation = value;
		config.reelWheel.rotation = value;
	}

	private void UpdateLineTweenValue(float value)
	{
		config.lineHighlight.alpha = value;
	}

	private void ReverseLineTween()
	{
		LineFeedback(true);
	}

	void SwitchState(IFishingGameState newState)
	{
		// The old state's EndState runs before the new state's BeginState; passing null ends the
		// old state and starts nothing.
		if(mCurrentGameState != null)
			mCurrentGameState.EndState ();

		mCurrentGameState = newState;

		if(newState != null)
			mCurrentGameState.BeginState();
	}

	float GetLinePosition(float progress)
	{
		float totalDistance = mLineRight.x - mLineLeft.x;
		// Example: a line from x=100 to x=500 is 400 px wide, so progress 25 gives 400/100*25 =
		// 100 px.
		return ((totalDistance / mTotalDistance) * (progress));
	}

	void ChangeLayerInChildren(GameObject gameObj, int layer)
	{
	    gameObj.layer = layer;
	    // Recurses so every descendant, not just direct children, gets the layer.
	    foreach (Transform transform in gameObj.transform) 
		{
	        ChangeLayerInChildren(transform.gameObject, layer);
	    }
	}
}
