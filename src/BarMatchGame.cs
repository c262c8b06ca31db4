/*
 * A timing microgame in which a marker sweeps along a bar and a button press scores a hit only if
 * the marker's centre lies inside a target band. SetConfiguration clamps the settings and loads a
 * layout. Its callback LayoutLoaded finds the widgets, caches the bar and marker rectangles,
 * builds a horizontal Line through the bar and places the target. OnUpdate runs a state machine:
 * WaitForInput moves the marker, MicrogameAction switches to Pause and scores the press, and Pause
 * animates for one second before ending the game or entering Restart, which may move the target. A
 * nix action overrides the loop for a few seconds, flashing the target and then relocating it.
 */
using UnityEngine;
using System.Collections.Generic;


public class BarMatchGame : MicroGameBehaviour
{
	/// <summary>
	/// Loading is value 0, so mState starts there until LayoutLoaded sets WaitForInput; OnUpdate
	/// does nothing in Loading or End.
	/// </summary>
	private enum GameState
	{
		Loading = 0,
		WaitForInput,
		Pause,
		Restart,
		End,
	}

	/// <summary>
	/// Signed speed whose sign is the marker's direction; it is negated at bar edges and on random
	/// direction decisions.
	/// </summary>
	public float velocity = 1.0f;
	private float mLikelyhoodToSwitchDir = 0.0f;
	/// <summary>
	/// A negative value disables random direction switching; zero makes a switch roll every frame,
	/// because adding zero never lifts mTimeTillDecision above zero.
	/// </summary>
	private float mTimeToMakeDecision = -1.0f;
	private float mTimeTillDecision = 0.0f;

	private float mFriction = 0.0f;
	/// <summary>
	/// Degree offsets added to the angle pair built in calculateFriction.
	/// </summary>
	private Vector2 mFrictionRange = new Vector2 (0f, 90f);

	private Rect _barRect;
	/// <summary>
	/// Marker rectangle in absolute coordinates; OnUpdate moves its x and copies it into
	/// mMarker.position.
	/// </summary>
	private Rect _markerRect;
	/// <summary>
	/// Rest rectangles of the target pieces, cached in SetTarget so Pause can undo the miss shake.
	/// </summary>
	private Rect _targetRect;
	private Rect _targetLeftRect;
	private Rect _targetRightRect;

	private UIWidget mMarker;
	private UIWidget mTarget;
	private UIWidget mTargetLeft;
	private UIWidget mTargetRight;
	private UISubPicture mBgBar;
	private UISubPicture mMarkerGlow;
	private UIButton mAction;

	private bool mMarkerGlowing = false;

	private Line line;
	/// <summary>
	/// Inclusive x limits of the target band tested by IsHit.
	/// </summary>
	private float mMinTarget;
	private float mMaxTarget;

	private bool mSizeDynamic = true;
	private float mSizePercentage = 0.0f;
	/// <summary>
	/// Fraction removed from mSizePercentage on every SetTarget call when mSizeDynamic is set.
	/// </summary>
	private float mSizeDecrease = 0.1f;

	private float mPositionPercentage = -1.0f;
	private float mStopTime = 0.0f;
	private float mPrevShakeTime = 0.0f;
	/// <summary>
	/// Set after a hit that did not finish the game, so Restart knows to place the target again.
	/// </summary>
	private bool mNeedNewPos = false;

	/// <summary>
	/// True when the configured position is negative; SetTarget then draws a fresh random position
	/// for the next placement.
	/// </summary>
	private bool mUseRandom = false;

	private Color mBgBarDefaultColor = new Color();
	private Color mMarkerDefaultColor = new Color();

	private List<string> mPaths = new List<string>();
	private List<string> mSkins = new List<string>();

    private GameState mState;
    /// <summary>
    /// Zero means no shake; a miss sets it to 5 and each shake step flips its sign, so the widgets
    /// alternate between rest and a 5-unit offset.
    /// </summary>
    private short mShakeMagnitude = 0;

    private bool mNixEffect = false;
    /// <summary>
    /// Time.time when the nix effect started; OnNixEffect ends it after mNixEffectDuration seconds.
    /// </summary>
    private float mNixEffectTime;
    private float mNixEffectDuration = 3.0f;
    private float mShakingDuration = 0.05f;
    /// <summary>
    /// Time of the last purple/white colour toggle; toggles happen every mShakingDuration seconds.
    /// </summary>
    private float mShakingTimePrev;
    private int mShakingCounter;

    private Color mPurpleColor = new Color(178f / 255f, 53f / 255f, 216f / 255f);
    private Color mWhiteColor = new Color(1, 1, 1, 1);

	void Awake()
    {
		winMessage = "WinBarMatchGame";
		loseMessage = "LoseBarMatchGame";
	}

	/// <summary>
	/// Configurations of any other type are ignored, leaving every field at its default and loading
	/// no layout.
	/// </summary>
	public void SetConfiguration (IMicrogameConfiguration config)
	{
		BarMatchGameConfiguration microgameConfiguration = config as BarMatchGameConfiguration;
        if (microgameConfiguration == null)
            return;

		mAudioBGM = microgameConfiguration.audio_bgm;
		
		velocity = microgameConfiguration.velocity;

		// Hits are limited to 1..5 because IdentifyPointAndPenaltyMarkers has five point slots;
		// for example 0 becomes 1 and 8 becomes 5.
		mHitsRequired = microgameConfiguration.numHitsToWin < 1 ? 1 : microgameConfiguration.numHitsToWin;
		mHitsRequired = Mathf.Min(mHitsRequired, 5);

		// Errors are limited to 0..5 to match the five penalty slots, Try 10-6 to 10-10.
		mErrorsAllowed = microgameConfiguration.numErrorsAllowed < 0 ? 0 : microgameConfiguration.numErrorsAllowed;
		mErrorsAllowed = Mathf.Min (mErrorsAllowed, 5);

		// Negative chances become 0; any value of 1 or more reverses direction at every decision.
		mLikelyhoodToSwitchDir = microgameConfiguration.likelyhoodToSwtichDir < 0.0f ? 0.0f : microgameConfiguration.likelyhoodToSwtichDir;
        mSizePercentage = Mathf.Clamp01(microgameConfiguration.sizePercentage);

        this.mInstruction = microgameConfiguration.instruction;

		// A negative position asks for a random centre in [0, 1 - size]; with size 0.2 the centre
		// falls in [0, 0.8].
		if (microgameConfiguration.positionPercentage < 0)
		{
            mPositionPercentage = Random.Range(0f, 1f - mSizePercentage);
			mUseRandom = true;
		}
		else
		{
            mPositionPercentage = Mathf.Clamp01(microgameConfiguration.positionPercentage);
		}

		mTimeToMakeDecision = microgameConfiguration.timeToMakeDecision;

		// With switching disabled the countdown starts at 1, but OnUpdate never reads it in that
		// case.
		mTimeTillDecision = mTimeToMakeDecision < 0 ? 1.0f : mTimeToMakeDecision;

		mFriction = microgameConfiguration.friction;

        mSizeDynamic = microgameConfiguration.sizeDynamic;

		// Layout source priority: the first Layouts entry with a URL, else the built-in default
		// path, else the configured layout. Every branch ends in LayoutLoaded.
		if (Layouts != null && Layouts.Count > 0 && !string.IsNullOrEmpty(Layouts[0].fullUrl))
        {
            DownloadManager.LoadAsset(Layouts[0], LayoutLoaded, typeof(TreeNode), null, true, false);
        }
		else if (string.IsNullOrEmpty (microgameConfiguration.layout))
        {
			Debugger.LogError ("Loading UI/Layouts/Task/Timing/MicroTiming001_Layout.txt");
			DownloadManager.LoadAsset("UI/Layouts/Task/Timing/MicroTiming001_Layout.txt", LayoutLoaded, typeof(TreeNode), null, true);
        }
        else
        {
			Debugger.LogError ("Loading gConfig.layout:" + microgameConfiguration.layout);
			DownloadManager.LoadAsset(microgameConfiguration.layout, LayoutLoaded, typeof(TreeNode), null, true);
        }
	}

	/// <summary>
	/// Order matters here. Widgets must be found before their rectangles are read, SetStraightLine
	/// must run before SetTarget because SetTarget reads the line, and WaitForInput is set last so
	/// OnUpdate moves nothing before the rectangles exist.
	/// </summary>
	public void LayoutLoaded(string path, object treeNode, object windowType)
	{
        if (!string.IsNullOrEmpty(mAudioBGM))
            SetBGM();

		UIManager.Instance.SerializeFrom (treeNode as TreeNode);
		microgameWidget = UIManager.Instance.root.FindWidget("root uiwidget MicroTiming_Layout");
		if (microgameWidget == null)
		{
			Debugger.LogError ("BarMatchGame.LayoutLoaded: microgameWidget not found (naming convention)");
			return;
		}

		GetSkins (microgameWidget);

		ChangeInstructionText();

		mMarker = microgameWidget.FindWidget("Marker");
		if (mMarker != null)
		{
			if (mMarker is UIPicture)
			{
				// Whichever icon is used, TextureHandler records its path so CleanUpUI can unload
				// it.
				if (Icons != null && Icons.Count > 0)
				{
					(mMarker as UIPicture).LoadTexture(Icons[0], TextureHandler);
				}
				else
				{
					Debugger.LogError("The cursor image is missing in CMS. Using place holder.");
                    (mMarker as UIPicture).LoadTexture(GetDefaultIconUrl(), TextureHandler);
				}
			}
		}
		else
		{
			Debugger.LogError ("Please provide a widget named Marker in the layout.");
		}

		mBgBar = microgameWidget.FindWidget ("Bar") as UISubPicture;

		mTarget = microgameWidget.FindWidget ("HotSpot");
		mTargetLeft = microgameWidget.FindWidget ("HotSpotLeft");
		mTargetRight = microgameWidget.FindWidget ("HotSpotRight");

		// Each target piece gets its own nix script so StartNixEffect and StopNixEffect can find
		// it with GetScript.
		if (mTarget != null)
        {
            mTarget.AddScript<USMicroNixEffectScript>();
        }
        if (mTargetLeft != null)
            mTargetLeft.AddScript<USMicroNixEffectScript>();
        if (mTargetRight != null)
            mTargetRight.AddScript<USMicroNixEffectScript>();

		mMarkerGlow = microgameWidget.FindWidget ("MarkerGlow") as UISubPicture;

		if (mMarkerGlow != null)
		{
			// The glow stays invisible until OnHit positions it and Pause animates its alpha.
			mMarkerGlow.alpha = 0.0f;
			mMarkerGlow.backColor = new Color(1f, 1f, 0f);
		}

		mAction = microgameWidget.FindWidget ("Red Button") as UIButton;
		// The existing press behaviour is swapped for a mouse-down handler that scores the press
		// through MicrogameAction.
		mAction.RemoveScript<USPlayOnEvent> ();
		mAction.AddScript<USEvent> ().OnMouseDownEvent = delegate (UIWidget w) { MicrogameAction ();};

		IdentifyPointAndPenaltyMarkers ();

		InitEffects ();

		_barRect = mBgBar.relativeRect;
		// The marker rectangle comes from the region's absolute edges, not from relativeRect.
		_markerRect.xMin = mMarker.region.left.mAbsolute;
		_markerRect.xMax = mMarker.region.right.mAbsolute;
		_markerRect.yMin = mMarker.region.top.mAbsolute;
		_markerRect.yMax = mMarker.region.bottom.mAbsolute;

		// Default colours are captured before any miss tint so Pause can restore them.
		mBgBarDefaultColor = mBgBar.backColor;
		if (mMarker is UIPicture)
		{
			mMarkerDefaultColor = (mMarker as UIPicture).backColor;
		}
		else if (mMarker is UISubPicture)
		{
			mMarkerDefaultColor = (mMarker as UISubPicture).backColor;
		}

		SetStraightLine (mBgBar);
		SetTarget (mTargetLeft, mTarget, mTargetRight);

		mState = GameState.WaitForInput;

		AdjustToCenter ();
	}

	private void TextureHandler(object container, Texture2D texture, string path)
	{
		mPaths.Add (path);
	}

	/// <summary>
	/// Depth-first walk over the widget tree collecting each distinct skin name once, for removal
	/// in CleanUpUI.
	/// </summary>
	private void GetSkins(UIWidget widget)
	{
		if (widget is UISubPicture)
		{
			UISubPicture pic = (UISubPicture) widget;
			if (pic.skin != null && !mSkins.Contains (pic.skin.name))
			{
				mSkins.Add(pic.skin.name);
			}
		}
		if (widget.children != null)
		{
			foreach (UIWidget child in widget.children)
			{
				GetSkins(child);
			}
		}
	}

	private void SetStraightLine (UIWidget bar)
	{
		// The line runs along the bar's vertical centre; for example top 100 and bottom 140 give y
		// = 120.
		float ypos = (bar.region.top.mAbsolute + bar.region.bottom.mAbsolute) / 2.0f;
		Vector2 left = new Vector2 (bar.region.left.mAbsolute, ypos);
		Vector2 right = new Vector2 (bar.region.right.mAbsolute, ypos);
		this.line = new Line (left, right);
	}

	/// <summary>
	/// The band is centred at line start plus distance times position, with half-width distance
	/// times size, clamped to the line. For example, a line from 0 to 400 with position 0.25 and
	/// size 0.1 gives centre 100 and band 60..140.
	/// </summary>
	private void SetTarget (UIWidget leftEnd, UIWidget target, UIWidget rightEnd)
	{
		float distance = line.maxPoint.x - line.minPoint.x;

		float middle = line.minPoint.x + distance * mPositionPercentage;

		float leftWidth = leftEnd.region.right.mAbsolute - leftEnd.region.left.mAbsolute;
		float rightWidth = rightEnd.region.right.mAbsolute - rightEnd.region.left.mAbsolute;

		float minRange2 = middle - distance * mSizePercentage;
		float maxRange2 = middle + distance * mSizePercentage;

		mMinTarget = minRange2 < line.minPoint.x ? line.minPoint.x : minRange2;
		mMaxTarget = maxRange2 > line.maxPoint.x ? line.maxPoint.x : maxRange2;

		// The middle piece fills the gap between the two end caps, which sit flush against the
		// band limits.
		target.region.SetLeft (0f, mMinTarget + leftWidth);
		target.region.SetRight (0f, mMaxTarget - rightWidth);

		leftEnd.region.SetLeft (0f, mMinTarget);
		leftEnd.region.SetRight (0f, mMinTarget + leftWidth);

		rightEnd.region.SetLeft (0f, mMaxTarget - rightWidth);
		rightEnd.region.SetRight (0f, mMaxTarget);

		// This position is drawn for the next call, not for the placement just made.
		if (mUseRandom)
		{
            mPositionPercentage = Random.Range(0f, 1f - mSizePercentage);
		}
		if (mSizeDynamic)
		{
			// Shrinks by 10% per placement, so 0.1 becomes 0.09 and then 0.081.
			mSizePercentage = mSizePercentage - mSizePercentage * mSizeDecrease;
		}

		_targetRect = mTarget.relativeRect;
		_targetLeftRect = mTargetLeft.relativeRect;
		_targetRightRect = mTargetRight.relativeRect;
	}

	/// <summary>
	/// Returns a start and end angle in degrees. The marker's speed factor is the sine of an angle
	/// interpolated between them along the bar. Friction 0 gives (90, 90), so sin is 1 everywhere
	/// and speed is constant. Friction 0.5 gives (45, 135), so the factor is about 0.71 at both
	/// ends and 1 in the middle. Values of 1 or more are stored back as 0.99.
	/// </summary>
	private Vector2 calculateFriction ()
	{
		if (mFriction >= 1f)
		{
			mFriction = 0.99f;
		}
		float x = 90f - mFriction * 90f + mFrictionRange.x;
		float y = mFriction * 90f + mFrictionRange.y;
		return new Vector2 (x, y);
	}

	protected override void OnUpdate ()
    {
		base.OnUpdate ();

        // The nix effect takes priority and returns early, so the marker stays frozen while it
        // runs.
        if (mNixEffect)
        {
            OnNixEffect();
            return;
        }

        switch (mState)
        {
            case GameState.WaitForInput:
                // The fraction of travel is the distance from the line's start to the marker's
                // left x, divided by the line length minus the marker width. For example, length
                // 400, width 20 and x 190 give 190/380 = 0.5.
                Vector2 first = new Vector2(_markerRect.x, line.findY(_markerRect.x));
                Vector2 ori = first - line.minPoint;
                float percentage = ori.magnitude / (line.Magnitude - _markerRect.width);
                Vector2 fric = calculateFriction();
                float dis = fric.x + percentage * (fric.y - fric.x);

                // Step = velocity * sin(angle) * smoothDeltaTime; the sign of velocity decides the
                // direction.
                _markerRect.x += (velocity * Mathf.Sin(dis * Mathf.Deg2Rad)) * Time.smoothDeltaTime;

                // The marker bounces when its centre crosses a bar edge. Its centre is clamped
                // onto the edge, its direction is reversed, and the decision countdown restarts.
                if (_markerRect.x + _markerRect.width / 2.0f < _barRect.x)
                {
                    _markerRect.x = _barRect.x - _markerRect.width / 2.0f;
                    velocity = -velocity;
                    mTimeTillDecision = mTimeToMakeDecision;
                }
                else if (_markerRect.x + _markerRect.width / 2.0f > _barRect.x + _barRect.width)
                {
                    _markerRect.x = _barRect.x + _barRect.width - _markerRect.width / 2.0f;
                    velocity = -velocity;
                    mTimeTillDecision = mTimeToMakeDecision;
                }
                
                if (mTimeToMakeDecision >= 0f)
                {
                    mTimeTillDecision -= Time.deltaTime;

                    if (mTimeTillDecision <= 0f)
                    {
                        if (Random.Range(0f, 1f) < mLikelyhoodToSwitchDir)
                        {
                            velocity = -velocity;
                        }
                        // Adding the period rather than resetting it keeps the decision cadence
                        // steady when a frame overshoots.
                        mTimeTillDecision += mTimeToMakeDecision;
                    }
                }

                mMarker.position = new Vector2(_markerRect.x, _markerRect.y);
                break;
            case GameState.Pause:
                // Pause lasts one second from the press stamped in MicrogameAction.
                float elapsedTime = Time.time - mStopTime;

                if (mMarkerGlow != null)
                {
                    if (mMarkerGlowing)
                    {
                        // The glow alpha follows 0.7*sin(pi*t), rising from 0 to 0.7 at half a
                        // second and back to 0 at one second.
                        mMarkerGlow.alpha = 0.7f * (Mathf.Sin(elapsedTime * Mathf.PI));
                    }
                }

                if (mShakeMagnitude != 0)
                {
                    // Shake steps happen at most every 0.02 s and also tint the bar and marker
                    // red.
                    if ((Time.time - mPrevShakeTime) > 0.02f)
                    {
                        mPrevShakeTime = Time.time;

                        mBgBar.relativeRect = new Rect(mBgBar.relativeRect.xMin, mBgBar.relativeRect.yMin + mShakeMagnitude, mBgBar.relativeRect.width, mBgBar.relativeRect.height);
                        mBgBar.backColor = new Color(1f, 0, 0);
                        if (mMarker is UIPicture)
                        {
                            (mMarker as UIPicture).backColor = new Color(1f, 0, 0);
                        }
                        else if (mMarker is UISubPicture)
                        {
                            (mMarker as UISubPicture).backColor = new Color(1.0f, 0, 0);
                        }
                        mTarget.relativeRect = new Rect(mTarget.relativeRect.xMin, mTarget.relativeRect.yMin + mShakeMagnitude, mTarget.relativeRect.width, mTarget.relativeRect.height);
                        mTargetLeft.relativeRect = new Rect(mTargetLeft.relativeRect.xMin, mTargetLeft.relativeRect.yMin + mShakeMagnitude, mTargetLeft.relativeRect.width, mTargetLeft.relativeRect.height);
                        mTargetRight.relativeRect = new Rect(mTargetRight.relativeRect.xMin, mTargetRight.relativeRect.yMin + mShakeMagnitude, mTargetRight.relativeRect.width, mTargetRight.relativeRect.height);
                        mShakeMagnitude *= -1;
                    }
                }

                // After one second the cached rectangles and colours are restored before the
                // outcome is decided.
                if (elapsedTime >= 1f)
                {
                    mBgBar.relativeRect = _barRect;
                    mTarget.relativeRect = _targetRect;
                    mTargetLeft.relativeRect = _targetLeftRect;
                    mTargetRight.relativeRect = _targetRightRect;
                    mShakeMagnitude = 0;
                    mBgBar.backColor = mBgBarDefaultColor;
                    if (mMarker is UIPicture)
                    {
                        (mMarker as UIPicture).backColor = mMarkerDefaultColor;
                    }
                    else if (mMarker is UISubPicture)
                    {
                        (mMarker as UISubPicture).backColor = mMarkerDefaultColor;
                    }

                    // Winning is checked first. A loss needs at least one error, and with
                    // mErrorsAllowed at 0 the first error ends the game; with 2 allowed, the
                    // second error ends it.
                    if (hitsEarned >= mHitsRequired)
                    {
                        mState = GameState.End;
                        StartGoodJobSequence();
                    }
                    else if (errorsEarned > 0 && errorsEarned >= mErrorsAllowed)
                    {
                        mState = GameState.End;
                        NotificationService<string>.Notify(loseMessage);
                        CloseMG(string.Empty);
                    }
                    else
                    {
                        mState = GameState.Restart;
                        mMarkerGlowing = false;
                    }
                }
                break;
            case GameState.Restart:
                // The target moves only after an unfinished hit, and only when the position is
                // random or the size is dynamic.
                if (mNeedNewPos)
                {
                    mNeedNewPos = false;
                    if (mTarget != null)
                    {
                        if (mUseRandom || mSizeDynamic)
                            SetTarget(mTargetLeft, mTarget, mTargetRight);
                    }
                }
                mState = GameState.WaitForInput;
                break;
            case GameState.Loading:
            case GameState.End:
            default:
                break;
        }
	}

	private void MicrogameAction()
    {
        // Presses during the pause or the nix effect are ignored so one stop cannot count twice.
        if (mState == GameState.Pause || mNixEffect)
            return;

        // The stop time starts Pause's one-second timer.
        mState = GameState.Pause;
        mStopTime = Time.time;

		if (IsHit ())
		{
			// A true result from the base OnHit disables the button and skips repositioning; false
			// asks Restart to place the target again.
			mNeedNewPos = !OnHit ();

			if (!mNeedNewPos && mAction != null)
			{
				mAction.SetState(UIButton.State.Enabled, false);
			}
		}
		else
		{
			// A miss starts the vertical shake handled in the Pause state.
			mShakeMagnitude = 5;
            mPrevShakeTime = Time.time;
			// The button is disabled only when the base OnMiss returns true.
			if (OnMiss () && mAction != null)
			{
				mAction.SetState(UIButton.State.Enabled, false);
			}
		}
	}

	private bool IsHit()
	{
        // Tests the marker's horizontal centre against the band with inclusive limits; for
        // example, xMin 130 and xMax 150 give centre 140, which is a hit for band 60..140.
        float pos = Mathf.Abs((_markerRect.xMin + _markerRect.xMax) / 2.0f);
		if (pos <= mMaxTarget && pos >= mMinTarget)
			return true;
		return false;
	}

	protected void IdentifyPointAndPenaltyMarkers ()
	{
		UIWidget tries10 = microgameWidget.FindWidget ("Tries10");
        if (tries10 == null)
        {
            Debug.LogError("Tries10 is not found");
            return;
        }

		// Slots 1-5 are point markers and 6-10 are penalty markers. Missing slots are logged and
		// skipped.
		for (int i = 1; i <= 10; i++)
		{
            string strName = "Try 10-" + i;
            UIWidget tryChild = tries10.FindWidget(strName);

            if (tryChild == null)
            {
                Debug.LogError(strName + " is not found");
                continue;
            }

			if (i <= 5)
			{
				// Points fill from the right: with 3 hits required, slots 3, 4 and 5 show, and 1
				// and 2 are hidden.
				if (i > 5-mHitsRequired)
				{
                    AddPointImage(tryChild);
				}
				else
				{
                    tryChild.visible = false;
				}
			}
			else
			{
				// Penalties fill from the left: with 2 errors allowed, slots 6 and 7 show, and 8
				// to 10 are hidden.
				if (mErrorsAllowed+5 >= i)
				{
                    AddPenaltyImage(tryChild);
				}
				else
				{
                    tryChild.visible = false;
				}
			}
		}
	}

	protected override bool OnHit()
	{
		mMarkerGlowing = true;
		if (mMarkerGlow != null)
		{
			// The glow is centred on the middle target piece, not on the marker.
			mMarkerGlow.relativeRect =  new Rect (mTarget.relativeRect.x + mTarget.relativeRect.width / 2.0f - mMarkerGlow.relativeRect.width / 2.0f,
			                                      mTarget.relativeRect.y + mTarget.relativeRect.height / 2.0f - mMarkerGlow.relativeRect.height / 2.0f,
			                                      mMarkerGlow.relativeRect.width,
			                                      mMarkerGlow.relativeRect.height);
		}
		return base.OnHit ();
	}

    public override void CloseMG()
    {
        // The background music is removed before the base close runs.
        if (!string.IsNullOrEmpty(mAudioBGM))
            RemoveBGM();
        base.CloseMG();
    }
    
    /// <summary>
    /// Only the three picture types receive the colour; a null or any other widget is left
    /// unchanged.
    /// </summary>
    private void SetTargetColor(UIWidget target, Color clr)
    {
        if (target == null)
            return;

        if (target is UISubPicture)
        {
            UISubPicture targetPicture = target as UISubPicture;
            if (targetPicture != null)
                targetPicture.backColor = clr;
        }
        else if (target is UIPicture)
        {
            UIPicture targetPicture = target as UIPicture;
            if (targetPicture != null)
                targetPicture.backColor = clr;
        }
        else if (target is UIPictureRotated)
        {
            UIPictureRotated targetPicture = target as UIPictureRotated;
            if (targetPicture != null)
                targetPicture.backColor = clr;
        }
    }

    private void OnNixEffect()
    {
        if (mNixEffect)
        {
            float shakingTimer = Time.time;
            // The colour toggles every 0.05 s; even counts paint purple, and since the counter
            // starts at 0 the first toggle is purple.
            if (shakingTimer - mShakingTimePrev > mShakingDuration)
            {
                if (mShakingCounter % 2 == 0)
                {
                    SetTargetColor(mTarget, mPurpleColor);
                    SetTargetColor(mTargetLeft, mPurpleColor);
                    SetTargetColor(mTargetRight, mPurpleColor);
                }
                else
                {
                    SetTargetColor(mTarget, mWhiteColor);
                    SetTargetColor(mTargetLeft, mWhiteColor);
                    SetTargetColor(mTargetRight, mWhiteColor);
                }

                mShakingCounter++;
                mShakingTimePrev = Time.time;
            }

            // After the effect ends, a random position is chosen even when the configured position
            // was fixed. SetTarget then places the band, which also shrinks it when sizing is
            // dynamic, and Restart returns to WaitForInput without moving the target again.
            if ((Time.time - mNixEffectTime) >= mNixEffectDuration)
            {
                StopNixEffect();

                mPositionPercentage = Random.Range(0f, 1f - mSizePercentage);

                mState = GameState.Restart;
                SetTarget(mTargetLeft, mTarget, mTargetRight);
                SoundManager.Instance.Play("SFX_microgames_timing_change_direction_post_nix", SoundManager.VolumeSource.Sounds);
            }
        }
    }

    private void StartNixEffect()
    {
        mNixEffect = true;
        // Both timers are stamped together, so the first colour toggle comes one shaking interval
        // after the start.
        mNixEffectTime = Time.time;

        mShakingCounter = 0;
        mShakingTimePrev = Time.time;

        USMicroNixEffectScript scriptTarget = mTarget.GetScript<USMicroNixEffectScript>();
        if (scriptTarget != null)
            scriptTarget.Start();
        USMicroNixEffectScript scriptTargetLeft = mTargetLeft.GetScript<USMicroNixEffectScript>();
        if (scriptTargetLeft != null)
            scriptTargetLeft.Start();
        USMicroNixEffectScript scriptTargetRight = mTargetRight.GetScript<USMicroNixEffectScript>();
        if (scriptTargetRight != null)
            scriptTargetRight.Start();
    }

    private void StopNixEffect()
    {
        mNixEffect = false;

        USMicroNixEffectScript scriptTarget = mTarget.GetScript<USMicroNixEffectScript>();
        if (scriptTarget != null)
            scriptTarget.Stop();
        USMicroNixEffectScript scriptTargetLeft = mTargetLeft.GetScript<USMicroNixEffectScript>();
        if (scriptTargetLeft != null)
            scriptTargetLeft.Stop();
        USMicroNixEffectScript scriptTargetRight = mTargetRight.GetScript<USMicroNixEffectScript>();
        if (scriptTargetRight != null)
            scriptTargetRight.Stop();

        mShakingCounter = 0;
        // The pieces end white rather than in any colour they had before the effect.
        SetTargetColor(mTarget, mWhiteColor);
        SetTargetColor(mTargetLeft, mWhiteColor);
        SetTargetColor(mTargetRight, mWhiteColor);
    }

    protected override void OnNixAction()
    {
        // Nix actions are accepted only while the marker is moving, never during Pause, Restart,
        // Loading or End.
        if (mState == GameState.WaitForInput)
            StartNixEffect();
    }

    protected override bool isReadyForNix()
    {
        return true;
    }

    protected override void CleanUpUI()
    {
        // Unloads every texture path recorded by TextureHandler and every skin collected by
        // GetSkins before the base cleanup.
        foreach (string path in mPaths)
        {
            DownloadManager.Instance.ConditionalUnload(path);
        }
        foreach (string skin in mSkins)
        {
            UIManager.Instance.RemoveSkin(skin);
        }

        base.CleanUpUI();
    }
}
