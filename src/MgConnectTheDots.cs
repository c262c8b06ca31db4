/*
 * Runs a connect-the-dots tracing microgame as a small state machine that moves from Initializing
 * through Loading and Playing to Quiting. SetConfiguration picks the pattern file name and
 * requests the UI layout. LayoutLoaded then wires up the widgets, adds the asset-loading component
 * and enters Loading. Once the assets report loaded, PreStartGame attaches the pattern, camera,
 * sparkle and misc components on the same GameObject and starts the round. Mouse callbacks only
 * record the position and button state; OnUpdate does the raycasting each frame and either
 * restarts a failed trace or stores the win message that ends the game on the next frame. A
 * separate "nix" effect shakes the pattern object for a fixed time, then eases it back to its
 * saved position while the pattern script's updates are paused.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MgConnectTheDots : MicroGameBehaviour 
{
	public const string mNotificationAnimationCompletedString = "OnAssetAnimationCompleted";
	
	/// <summary>
	/// OnUpdate dispatches on this value; only Loading and Playing have per-frame work, and Quiting
	/// is set just before the completion sequence starts.
	/// </summary>
	private enum GameStatus
	{
		Initializing = 0,
		Loading,
		Playing,
		Quiting,
	}
	
	private const string mDotGameObjectNamePrefix = "MgConnectTheDots_DotName";
	private const string mConstraintLineNamePrefix = "MgConnectDot_ConstraintLine";
	private const string mUILayoutFilePath = "UI/Layouts/Task/MicroConnectDots_Layout.txt";
	private const string mContainerRootWidgetName = "root uiwidget MicroConnectDots_Layout";
	private const string mInstructionsMinWidgetName = "Instructions Min";
	private const string mInstructionWidgetName = "Instruction";
	private const string mDescriptionWidgetName = "Title";
	private const string mGameIconWidgetName = "Icon Goes Here";
	
	/// <summary>
	/// Together these give 20 direction changes over 2.0 s, so a new shake segment begins every 0.1
	/// s; after that, 0.5 s is spent easing the pattern back.
	/// </summary>
	private const int mNixEffectChangeTimes = 20;
	private const float mNixEffectDuration = 2.0f;
	private const float mNixEffectDistance = 0.5f;
	private const float mNixEffectTimeToReturn = 0.5f;
	
	/// <summary>
	/// Separates several candidate pattern names in one configured string, e.g.
	/// "a.unity3d;b.unity3d", from which ParsePatternImageName keeps one.
	/// </summary>
	private const char mPatternImageNameSeparator = ';';
	private const string mPatternImagePath = "";
	private const char mPatternSeparator = '_';
	private const string mPatternKeyStringPoly = "poly";
	private const string mPatternKeyStringPath = "path";
    private const string mDefaultPatternFileName = "trce001.unity3d";
    private const string mMainIconName = "GameMainIcon";

	/// <summary>
	/// Written directly by the update and load methods; the property below only exposes it for
	/// reading.
	/// </summary>
	private GameStatus mGameStatus = GameStatus.Initializing;
	private GameStatus gameStatus
	{
		get
		{
			return mGameStatus;
		}
	}
	
	private float mDistanceFromCamera = 2.5f;
	public float distanceFromCamera
	{
		get
		{
			return mDistanceFromCamera;
		}
	}
	
	/// <summary>
	/// True from a press that lands on the start dot until the button is released or the trace
	/// fails; move events are only checked against the pattern while this is set.
	/// </summary>
	private bool mMouseTracing = false;
    /// <summary>
    /// Holds zero or the first non-zero delta seen after the mouse was still, and changes only on
    /// those transitions, so start/stop callbacks fire once per change.
    /// </summary>
    private Vector2 mMouseDeltaPre = new Vector2 (0.0f, 0.0f);
	private UIWidget mInstructionsMinWidget = null;
	private UITextArea mInstructionWidget = null;
	private UITextArea mDescriptionWidget = null;
	private UIPicture mGameIconWidget = null;
	/// <summary>
	/// Holds the configured name list until ParsePatternImageName replaces it with the single
	/// chosen entry, which LayoutLoaded then hands to the asset-loading component.
	/// </summary>
	private string mImageTextureName = String.Empty;
	
	/// <summary>
	/// Only logs a missing widget; callers still test for null themselves before using it.
	/// </summary>
	private void VerifyWidget (UIWidget widget, string name)
	{
		if (widget == null)
		{
			Debugger.LogError(String.Format("MgConnectTheDots: {0} not found", name));
		}
	}
	
	static public int gameLayer = RaycastLayer.Hidden;
	/// <summary>
	/// Sets the win/lose message keys compared later in QuitGame and registers the mouse handlers
	/// on this game's layer. Instance field initializers run before Awake, so mGameLayer already
	/// holds the layer here.
	/// </summary>
	private void Awake()
	{
		winMessage = "WinConnectTheDotsGame";
		loseMessage = "LoseConnectTheDotsGame";
		
		// link into the mouse update
		Mouse.Instance.AddOnMove (mGameLayer, new Mouse.OnMouseMove(OnMouseMove));
		Mouse.Instance.AddOnButton (mGameLayer, new Mouse.OnMouseButton(OnMouseButton));

		// Marks the currently active task action item so it stays inactive while the microgame
		// runs, if both the object and its script exist.
		GameObject taskActionObject = TaskActionItem.ActiveTaskActionItem;
		if (taskActionObject)
		{
			TaskActionItem taskActionItemScript = taskActionObject.GetComponent<TaskActionItem>();
			if (taskActionItemScript)
			{
				taskActionItemScript.inactiveDuringMicrogame = true;
			}
		}
	}

	private bool mQuitingGame = false;
	/// <summary>
	/// Set only by QuitGame on a win; after that both mouse handlers return at once and ignore
	/// input.
	/// </summary>
	private bool IsQuitingGame()
	{
		return mQuitingGame;
	}
	
	/// <summary>
	/// Copied from the static gameLayer when the component is created, so a later change to
	/// gameLayer does not affect an existing instance. Raycasts use it as the mask 1 &lt;&lt;
	/// mGameLayer.
	/// </summary>
	private int mGameLayer = gameLayer;
	
	/// <summary>
	/// Polled every frame while loading. The status switches to Playing before PreStartGame so the
	/// start sequence runs once. Without an asset-loading component, or until it reports loaded,
	/// the game stays in Loading.
	/// </summary>
	private void OnUpdateGameStatusLoading()
	{
		if (gameStatus != GameStatus.Loading)
		{
			return;
		}
		
		MgConnectTheDotsAssetLoadingScript assetsScript = base.gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>();
		if (assetsScript != null)
		{
			if (assetsScript.AreAssetsLoaded())
			{
				mGameStatus = GameStatus.Playing;
				PreStartGame();
			}
		}
	}
	
	private string mFinalMessage = String.Empty;
	private float mRayCastDistance = 10.0f;
	private Vector2 mMousePosition = Vector2.zero;
	/// <summary>
	/// Handles one frame of play in three cases: a pending win message moves to Quiting; fresh
	/// mouse movement during a trace is validated, and a failure plays the miss feedback and resets
	/// the attempt; with no movement, the last mouse position is raycast so the sparkle follows any
	/// part of the pattern under the cursor.
	/// </summary>
	private void OnUpdateGameStatusPlaying()
	{
		// mFinalMessage is filled by WinTheGame through SetupQuitString, so a win found during
		// this frame's trace is acted on in the following frame.
		if ( mFinalMessage != String.Empty
			 && mQuitingGame == false)
		{
			mGameStatus = GameStatus.Quiting;
			QuitGame(mFinalMessage);
		}
		else
		{
			// Set by OnMouseMove and cleared below, so any number of move events between frames
			// leads to one validation using the latest position.
			if (mOnMouseMoveCalled)
			{
				// Mouse clicked.
				if ( mMouseLeftButtonDown
					 && mMouseTracing )
				{
					// Check status.
					if (UpdateDotObjectForMouseClickAndMove(mMousePosition) == false)
					{
						PlayAnimationAndSound(missAnimationName, "PlaySoundForGameFailed");
						StartoverGame();
					}
				}

				mOnMouseMoveCalled = false;
			}
			else
			{
				MgConnectTheDotsSparkleScript sparkleScript = base.gameObject.GetComponent<MgConnectTheDotsSparkleScript>();
				MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
				MgConnectTheDotsMainCameraScript cameraScript = base.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
                if (cameraScript != null && meshScript != null) {
                    // The y value is flipped against Screen.height because ScreenPointToRay
                    // measures y from the bottom edge; e.g. on a 768-pixel-high screen a stored y
                    // of 100 becomes 668.
                    Ray cameraRay = cameraScript.cameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(mMousePosition.x, Screen.height - mMousePosition.y, 0.0f));
                    RaycastHit rayHit;
                    // Hits are limited to the game layer and to 10 units from the camera; hits on
                    // objects outside the pattern leave the sparkle where it was.
                    if (Physics.Raycast(cameraRay, out rayHit, mRayCastDistance, (1 << mGameLayer))) {
                        if (meshScript.IsGameObjectStart(rayHit.collider.gameObject.name)
                             || meshScript.IsGameObjectFinish(rayHit.collider.gameObject.name)
                             || meshScript.IsGameObjectPathNode(rayHit.collider.gameObject.name)
                             || meshScript.IsGameObjectCollider(rayHit.collider.gameObject.name)) {
                            if (sparkleScript != null) {
                                sparkleScript.UpdatePosition(rayHit.point);
                            }
                        }
                    }
                }
			}
		}
	}
	
	/// <summary>
	/// Switches the sparkle to its moving look, but only during a trace and while the pattern is
	/// not reporting that the progress is going back.
	/// </summary>
	private void OnMouseStartMoving()
	{
		// Add sparkle effects.
		if (mMouseTracing == true)
		{
			MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
			MgConnectTheDotsSparkleScript sparkleScript = base.gameObject.GetComponent<MgConnectTheDotsSparkleScript>();
			if (meshScript != null)
			{
				if (sparkleScript != null)
				{
					if ( meshScript.percentGoingBack == false)
					{
						sparkleScript.SetupSparklePropertiesForMovingStatus();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the sparkle to its staying look when the mouse comes to rest during a trace.
	/// </summary>
	private void OnMouseStopMoving()
	{
		if (mMouseTracing == true)
		{
			MgConnectTheDotsSparkleScript sparkleScript = base.gameObject.GetComponent<MgConnectTheDotsSparkleScript>();
            if (sparkleScript != null)
            {
                sparkleScript.SetupSparklePropertiesForStayingStatus();
            }
        }
    }
    
    /// <summary>
    /// Detects edges, not levels: a start callback fires when the delta goes from zero to non-zero
    /// and a stop callback when it returns to zero; frames of steady movement trigger nothing.
    /// </summary>
    private void UpdateMouseStatus()
    {
        if (Mouse.Instance.delta != Vector2.zero && mMouseDeltaPre == Vector2.zero) {
            mMouseDeltaPre = Mouse.Instance.delta;
            OnMouseStartMoving();
        }
        else
        if (Mouse.Instance.delta == Vector2.zero && mMouseDeltaPre != Vector2.zero) {
            mMouseDeltaPre = Mouse.Instance.delta;
            OnMouseStopMoving();
        }
    }
    
    /// <summary>
    /// A start time of 0 means no shake is running; OnNixAction sets it and the final branch of
    /// OnUpdate clears it.
    /// </summary>
    private float mNixEffectTime = 0.0f;
    private Vector3 mNixEffectDirection;
    private int mNixEffectCurrentChange;
    private Vector3 mNixEffectOriginalPosition;
    private Vector3 mNixEffectNewPosition;
    private bool mNixEffectDirectionSwitch = false;
    /// <summary>
    /// The nix effect runs in three phases measured from mNixEffectTime: a 2.0 s shake, a 0.5 s
    /// return, then a snap to the saved position that also re-enables pattern updates. After that
    /// come the mouse edge detection and the state dispatch.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (mNixEffectTime != 0.0f && Time.time < mNixEffectTime + mNixEffectDuration)
        {

            MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();

            // The segment index is floor(elapsed / 0.1); e.g. at elapsed 0.35 it is 3, so if only
            // 2 changes have happened a new direction is chosen. The new segment starts from the
            // pattern's current position. At most one change happens per frame.
            if (mNixEffectCurrentChange < Mathf.Floor((Time.time - mNixEffectTime) / ( mNixEffectDuration / mNixEffectChangeTimes )))
            {
                // GetNewDirection alternates between a random unit vector and the reverse of the
                // previous one, so the pattern jitters back and forth.
                Vector2 newDirection = GetNewDirection();
                mNixEffectDirection = new Vector3(newDirection.x, newDirection.y, 0.0f);
                                
                mNixEffectCurrentChange++;
                
                mNixEffectNewPosition = meshScript.patternGameObject.transform.position;
            }

            // This value is multiplied by 0.5 here and divided by 0.5 below, so the lerp factor
            // equals elapsed mod 0.1. E.g. elapsed 0.35 gives t = 0.05, an offset of 0.025 units
            // along the direction.
            float timeDiff = (Time.time - mNixEffectTime) % ( mNixEffectDuration / mNixEffectChangeTimes ) * (mNixEffectDistance);
            Vector3 newPos = Vector3.Lerp(mNixEffectNewPosition, mNixEffectNewPosition + (mNixEffectDirection * mNixEffectDistance), (timeDiff) / (mNixEffectDistance));
            
            meshScript.patternGameObject.transform.position = newPos;
            
        } else if (mNixEffectTime != 0.0f && Time.time >= mNixEffectTime + mNixEffectDuration && Time.time < mNixEffectTime + mNixEffectDuration + mNixEffectTimeToReturn)
        {
            MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
            
            // Adding the 2.0 s duration does not change the result modulo 0.5; e.g. elapsed 2.2
            // gives 4.2 % 0.5 = 0.2, so t = 0.4.
            float timeDiff = (Time.time - mNixEffectTime + mNixEffectDuration) % (mNixEffectTimeToReturn);
            // Lerps from the current position toward the saved one, so each frame closes fraction
            // t of the remaining gap rather than following a fixed path.
            Vector3 newPos = Vector3.Lerp(meshScript.patternGameObject.transform.position, meshScript.patternGameObject.transform.position + (mNixEffectOriginalPosition - meshScript.patternGameObject.transform.position), (timeDiff) / (mNixEffectTimeToReturn));
            
            meshScript.patternGameObject.transform.position = newPos;
        } else if (mNixEffectTime != 0.0f)
        {
            mNixEffectTime = 0.0f;
            MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
            // This restores the pattern object moved above to its saved position.
            meshScript.patternGameObject.transform.position = mNixEffectOriginalPosition;
            
            meshScript.stopUpdate = false;
        }
        
        // Runs before the state dispatch, so the sparkle's moving or staying mode is updated
        // before this frame's trace check.
        UpdateMouseStatus();
        
        // Initializing and Quiting have no per-frame work; before LayoutLoaded and after the win,
        // only the nix effect and mouse edge detection run.
        switch(gameStatus)
        {
        case GameStatus.Initializing:
            break;
        case GameStatus.Loading:
            OnUpdateGameStatusLoading();
            break;
        case GameStatus.Playing:
            OnUpdateGameStatusPlaying();
            break;
        case GameStatus.Quiting:
            break;
        default:
            break;
        }
    }
    
    /// <summary>
    /// Callback for the layout request made in SetConfiguration. It builds the UI and looks up the
    /// instruction widgets under the root, attaching the instruction script when "Instructions Min"
    /// is found. It initializes effects, then enters Loading and adds the asset-loading component
    /// that OnUpdateGameStatusLoading polls.
    /// </summary>
    public void LayoutLoaded(string path, object treeNode, object windowType) {
        // For tween.
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);

        if (String.IsNullOrEmpty(mAudioBGM) == false) {
            SetBGM ();
        }

        // The title, instruction text and icon widgets are searched beneath "Instructions Min",
        // which is itself searched beneath this root; a missing level leaves every widget below it
        // null.
        microgameWidget = UIManager.Instance.root.FindWidget(mContainerRootWidgetName, true);
        AdjustToCenter ();
        ChangeInstructionText ();
        VerifyWidget(microgameWidget, mContainerRootWidgetName);
        if ( microgameWidget != null) {
            mInstructionsMinWidget = microgameWidget.FindWidget(mInstructionsMinWidgetName, true);
            VerifyWidget(mInstructionsMinWidget, mInstructionsMinWidgetName);
            if ( mInstructionsMinWidget != null) {
                mInstructionWidget = mInstructionsMinWidget.FindWidget(mInstructionWidgetName, true) as UITextArea;
                VerifyWidget(mInstructionWidget, mInstructionWidgetName);
                if ( mInstructionWidget != null) {
                }
                
                mDescriptionWidget = mInstructionsMinWidget.FindWidget(mDescriptionWidgetName, true) as UITextArea;
                VerifyWidget(mDescriptionWidget, mDescriptionWidgetName);
                if ( mDescriptionWidget != null) {
                }

                mGameIconWidget = mInstructionsMinWidget.FindWidget(mGameIconWidgetName, true) as UIPicture;
                VerifyWidget(mGameIconWidget, mGameIconWidgetName);

                // script will be controlled by UIManager
                mInstructionsMinWidget.AddScript<MgConnectTheDotsInstructionUIScript>();
            }
        } else {
            Debugger.LogError("MgConnectTheDots: (microgameWidget == null) not found");
        }
        
        InitEffects ();
        
        mGameStatus = GameStatus.Loading;
        // The status is set to Loading before the component exists; the polling method does
        // nothing until it is present and reports loaded.
        MgConnectTheDotsAssetLoadingScript script = base.gameObject.AddComponent<MgConnectTheDotsAssetLoadingScript>();
        if (script != null) {
            // Concatenating with string.Empty turns a null name into an empty string.
            script.patternFileName = string.Empty + mImageTextureName;
        }
    }
    
    /// <summary>
    /// Gets the component if it is already on this GameObject and adds it otherwise, so calling it
    /// repeatedly never creates a second copy.
    /// </summary>
    private T SetupScript<T>() where T : MonoBehaviour
    {
        T script = base.gameObject.GetComponent<T>();
        if (script != null)
        {
            return script;
        }
        
        script = base.gameObject.AddComponent<T>();
        if (script == null)
        {
            Debugger.LogError("MgConnectTheDots: Failed to initialize the script " + typeof(T).ToString());
            return null;
        }

        return script;
    }
    
    /// <summary>
    /// Attaches the four gameplay components that the update and mouse methods look up with
    /// GetComponent. It always returns true, and the result is not checked in PreStartGame.
    /// </summary>
    private bool SetupScripts()
    {
        MgConnectTheDotsMeshPatternScript patternScript = SetupScript<MgConnectTheDotsMeshPatternScript>();
        if (patternScript != null)
        {
            // None need to do.
        }
        MgConnectTheDotsMainCameraScript mainCamera = SetupScript<MgConnectTheDotsMainCameraScript>();
        if (mainCamera != null)
        {
            // None need to do.
        }
        MgConnectTheDotsSparkleScript sparkleScript = SetupScript<MgConnectTheDotsSparkleScript>();
        if (sparkleScript != null)
        {
            // None need to do.
        }
        MgConnectTheDotsMiscScript miscScript = SetupScript<MgConnectTheDotsMiscScript>();
        if (miscScript != null)
        {
            // None need to do.
        }
        return true;
    }
    
    /// <summary>
    /// Removes the gameplay components and the asset-loading component from this GameObject. It
    /// runs after DestroyGameObjects so those scripts can release their resources first.
    /// </summary>
    private void DestroyScripts()
    {
        Destroy(base.gameObject.GetComponent<MgConnectTheDotsSparkleScript>());
        Destroy(base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>());
        Destroy(base.gameObject.GetComponent<MgConnectTheDotsMiscScript>());
        
        Destroy(base.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>());
        Destroy(base.gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>());
    }
    
    /// <summary>
    /// Lets the sparkle and pattern scripts release what they created, for those that are present.
    /// </summary>
    private void DestroyGameObjects()
    {
        MgConnectTheDotsSparkleScript sparkleScript = base.gameObject.GetComponent<MgConnectTheDotsSparkleScript>();
        if (sparkleScript != null)
        {
            sparkleScript.DestroyResource();
        }
        
        MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
        if (meshScript != null)
        {
            meshScript.DestroyResource();
        }
    }
    
    /// <summary>
    /// Needs the asset-loading component; without it nothing is attached and the game never starts.
    /// </summary>
    private void PreStartGame()
    {
        MgConnectTheDotsAssetLoadingScript assetsScript = base.gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>();
        if (assetsScript == null)
        {
            Debugger.LogError("MgConnectTheDots: MgConnectTheDotsAssetLoadingScript not found");
            return;
        }
        
        SetupScripts();
        
        OnStartGame();
    }
    
    /// <summary>
    /// Picks one name from the separated list. With mRandomImageName at 0 the first entry is used;
    /// otherwise System.Random.Next(0, n) gives an index from 0 to n-1. E.g. "a.unity3d;b.unity3d"
    /// yields "a.unity3d" or either entry at random.
    /// </summary>
    private void ParsePatternImageName()
    {
        if (mImageTextureName == String.Empty) {
            Debugger.LogError("MgConnectTheDots.ParsePatternImageName = string.Empty");
            return;
        }

        string[] names = mImageTextureName.Split(mPatternImageNameSeparator);
        if (names.Length == 0) {
            Debugger.LogError("MgConnectTheDots.names.Length = 0");
            return;
        }

        if (mRandomImageName == 0) {
            mImageTextureName = names[0];
        } else {
            int index = mRandom.Next(0, names.Length);
            if (index >= names.Length) {
                Debugger.LogError("MgConnectTheDots: Pattern image index is out of range - " + index);
                mImageTextureName = names[0];
                return;
            }

            mImageTextureName = names[index];
        }


    }

    /// <summary>
    /// 0 means always use the first configured pattern name; any other value picks one at random.
    /// </summary>
    private int mRandomImageName = 0;
    System.Random mRandom = new System.Random();

    /// <summary>
    /// Entry point for configuration. It copies the settings, falls back to the default pattern
    /// file when none is given, and logs a warning when the name does not end in ".unity3d"
    /// (compared in lower case). It then parses the name list and requests the layout, which
    /// continues in LayoutLoaded.
    /// </summary>
    public void SetConfiguration(IMicrogameConfiguration config) {
        MgConnectTheDotsConfiguration c = config as MgConnectTheDotsConfiguration;
        if (c == null) {
            Debugger.LogError("MgConnectTheDots: MgConnectTheDotsConfiguration = null");
            return;
        }
        mAudioBGM = c.audio_bgm;
        mImageTextureName = c.mImageTextureName;
        mRandomImageName = c.mRandomImageName;
        mInstruction = c.instruction;
        if (mImageTextureName == String.Empty) {
            mImageTextureName = mDefaultPatternFileName;
            Debugger.LogError ("MgConnectTheDots: The default pattern file name is applied" +
                "(" + mImageTextureName + "). The pattern name is not specified for this game in JSON file. Please fix this issue on CMS.");
        } else if (mImageTextureName.ToLower().EndsWith(".unity3d") == false) {
            Debugger.LogError ("MgConnectTheDots: The pattern file is incorrect " +
                "[" + mImageTextureName + "]. Please fix this issue on CMS.");
        }
        ParsePatternImageName ();
        DownloadManager.LoadAsset(mUILayoutFilePath, LayoutLoaded, typeof(TreeNode), null, true);
    }
    
    /// <summary>
    /// Win sequence: ends the nix feature, starts the good-job sequence, and plays the last-hit
    /// animation with the ending sound.
    /// </summary>
    private void OnGameCompleted()
	{
        DeInitializeNix ();

		StartGoodJobSequence();

        PlayAnimationAndSound(lastHitAnimationName, "PlaySoundForWinSequence");
	}

    /// <summary>
    /// Returns the only icon's URL when there is exactly one. With several icons, it returns the
    /// first whose resName matches "GameMainIcon" ignoring case. In every other case it logs an
    /// error and returns an empty string.
    /// </summary>
    private string GetGameIconUrl()
    {
        if (Icons == null)
        {
            Debugger.LogError("MgConnectTheDots: There is no any game icon specified for this game (base.Icons == null). Please fix it on CMS.");
            return string.Empty;
        }

        List<GSFAsset> icons = Icons;
        if (icons.Count == 1)
        {
            return icons[0].fullUrl;
        }

        if (icons.Count > 1)
        {
            foreach (GSFAsset ia in icons)
            {
                if (String.Compare(ia.resName, mMainIconName, true) == 0)
                {
                    return ia.fullUrl;
                }
            }
        }

        Debugger.LogError("MgConnectTheDots: The game icon url is unavailable(gameIconUrl = String.Empty). Please fix it on CMS.");
        return string.Empty;
    }
    
    /// <summary>
    /// The instruction UI starts running and mGameWasInited is set only if the instruction script
    /// was found. RestartGame runs whenever the root widget exists, even if the instruction widget
    /// is missing.
    /// </summary>
    private void OnStartGame()
	{
		if (microgameWidget != null)
		{
			if (mInstructionsMinWidget != null)
			{
				MgConnectTheDotsInstructionUIScript instructScript = mInstructionsMinWidget.GetScript<MgConnectTheDotsInstructionUIScript>();
				if (instructScript != null)
				{
					instructScript.StartRunning();
                    mGameWasInited = true;
				} else {
					Debugger.LogError("MgConnectTheDots: MgConnectTheDotsInstructionUIScript not found");
				}
			}
			
			RestartGame();
		}
	}
	
	/// <summary>
	/// Builds the pattern from the loaded asset and leaves the sparkle in its staying state, ready
	/// for the first press.
	/// </summary>
	private void RestartGame()
	{
		MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
		if (meshScript != null)
		{
			meshScript.InitializePatternAsset();
		}

		MgConnectTheDotsSparkleScript sparkleScript = base.gameObject.GetComponent<MgConnectTheDotsSparkleScript>();
		if (sparkleScript != null)
		{
			sparkleScript.SetSparkleStatus(MgConnectTheDotsSparkleScript.SparkleStatus.Staying);
		}
	}

	/// <summary>
	/// Resets a failed attempt without rebuilding the pattern: it clears the hit list,
	/// reinitializes collider states, clears both tracing flags so the next press must land on the
	/// start dot again, and sets the progress back to 0.
	/// </summary>
	private void StartoverGame()
	{
		MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
		if (meshScript == null)
		{
			return;
		}
		
		meshScript.ClearColliderStateHitList();
		meshScript.InitializeColliderState();
		mMouseTracing = false;
		mMouseLeftButtonDown = false;

		meshScript.UpdateProgressPercent(0.0f, true);
      
        MgConnectTheDotsSparkleScript sparkleScript = base.gameObject.GetComponent<MgConnectTheDotsSparkleScript>();
        if (sparkleScript != null)
        {
			sparkleScript.SetSparkleStatus(MgConnectTheDotsSparkleScript.SparkleStatus.Staying);
        }
	}
	
	/// <summary>
	/// The message is only stored here; OnUpdateGameStatusPlaying acts on it in a later frame.
	/// </summary>
	private void SetupQuitString(string strMessage)
	{
		mFinalMessage = strMessage;
	}
	
	/// <summary>
	/// Called from both CleanUp and OnDestroy. It releases the pattern and sparkle resources,
	/// removes the components, then fades out the UI root and destroys it over 1 second.
	/// </summary>
	private void DestroyResources()
	{
		DestroyGameObjects();
		DestroyScripts();

		if (microgameWidget != null)
		{
			USFadeOutAndDestroy script = microgameWidget.AddScript<USFadeOutAndDestroy>();
			script.duration = 1.0f;
		} else {
			Debugger.LogError("MgConnectTheDots: microgameWidget == null");
		}
	}
	
	protected override void CleanUp()
	{
		DestroyResources();
        base.CleanUp();
	}

    protected override void CleanUpUI()
    {
        UIManager.Instance.RemoveSkin("UI/Skins/Task/MgConnectTheDots/MicroConnectDots_TextureTXT.txt");
        base.CleanUpUI();
    }
    
    /// <summary>
    /// Only the win message leads to the completion sequence and sets mQuitingGame. For any other
    /// message the caller has already set Quiting, so play updates stop but mouse input is not
    /// blocked.
    /// </summary>
    private void QuitGame(string message)
	{
		if (message == winMessage)
		{
			mQuitingGame = true;
			mGameStatus = GameStatus.Quiting;
			
			OnGameCompleted();
		} else {
			Debugger.LogError("MgConnectTheDots.QuitGame.message = " + message);
		}
	}
	
	/// <summary>
	/// Unregisters the mouse handlers added in Awake, then releases resources.
	/// </summary>
	private void OnDestroy()
	{
		Mouse.Instance.RemoveOnMove(new Mouse.OnMouseMove(OnMouseMove));
		Mouse.Instance.RemoveOnButton(new Mouse.OnMouseButton(OnMouseButton));
		
		DestroyResources();
	}
	
	/// <summary>
	/// Validates one traced position and returns false when the attempt fails. Reaching the finish
	/// wins only if every collider was hit, and fails otherwise. Any other part of the pattern
	/// passes, unless it is a collider hit out of order. Missing the game layer, hitting something
	/// outside the pattern, or lacking the camera or pattern script also fails, so leaving the
	/// pattern ends the attempt.
	/// </summary>
	private bool UpdateDotObjectForMouseClickAndMove(Vector2 posMouse)
	{
		// Sparkle object
		MgConnectTheDotsSparkleScript sparkleScript = base.gameObject.GetComponent<MgConnectTheDotsSparkleScript>();
		MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
		MgConnectTheDotsMainCameraScript cameraScript = base.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
        if (cameraScript != null && meshScript != null)
        {
            Ray cameraRay = cameraScript.cameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(posMouse.x, Screen.height - posMouse.y, 0.0f));
			RaycastHit rayHit;
			if (Physics.Raycast(cameraRay, out rayHit, mRayCastDistance, (1 << mGameLayer)))
			{
				// Checked before the broader test below, so reaching the finish always ends the
				// trace with a win or a failure.
				if (meshScript.IsFinishGameObject(rayHit.collider.gameObject.name))
				{
					meshScript.UpdateProgressPercent(1.0f);

					if (meshScript.AreAllCollidersHit())
					{
						WinTheGame();
						return true;
					}
                    else
                    {
                         return false;
                    }
				} else if (meshScript.IsGameObjectStart(rayHit.collider.gameObject.name)
					|| meshScript.IsGameObjectFinish(rayHit.collider.gameObject.name)
					|| meshScript.IsGameObjectPathNode(rayHit.collider.gameObject.name) 
					|| meshScript.IsGameObjectCollider(rayHit.collider.gameObject.name))
				{
					// Check the collider.
					if (meshScript.IsGameObjectCollider(rayHit.collider.gameObject.name))
					{
						// Update collider state.
						meshScript.UpdateColliderState(rayHit.collider.gameObject.name);
						// Check right order.
						if (meshScript.AreCollidersInRightOrder() == false)
						{
							return false;
						}
					}
					
					// Progress follows the hit point on every valid move, so the sparkle and the
					// progress stay together.
					meshScript.UpdateProgressPercent(meshScript.CalculatePercent(rayHit));
					
					if (sparkleScript != null)
					{
						sparkleScript.UpdatePosition(rayHit.point);
					}
				
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Tracing starts only when the press raycast lands on the start object. Otherwise
	/// mMouseLeftButtonDown stays set but mMouseTracing stays false, so later moves are not
	/// validated.
	/// </summary>
	private void UpdateFirstDotObject(Vector2 posMouse)
	{
		// Sparkle object
		MgConnectTheDotsSparkleScript sparkleScript = base.gameObject.GetComponent<MgConnectTheDotsSparkleScript>();
		MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
		MgConnectTheDotsMainCameraScript cameraScript = base.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
        if (cameraScript != null && meshScript != null)
        {
            Ray cameraRay = cameraScript.cameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(posMouse.x, Screen.height - posMouse.y, 0.0f));
            RaycastHit rayHit;
            if (Physics.Raycast(cameraRay, out rayHit, mRayCastDistance, (1 << mGameLayer)))
            {
                if (meshScript.IsStartGameObject(rayHit.collider.gameObject.name))
                {
					mMouseTracing = true;
					
					meshScript.UpdateProgressPercent(meshScript.CalculatePercent(rayHit));

                    if (sparkleScript != null)
                    {
						sparkleScript.SetSparkleStatus(MgConnectTheDotsSparkleScript.SparkleStatus.Moving);
                        sparkleScript.UpdatePosition(rayHit.point);
                    }
                }
            }
        }
	}
	
	/// <summary>
	/// Plays the checkmark sound and stores the win message; the actual completion waits for the
	/// next Playing update.
	/// </summary>
	private void WinTheGame()
	{
		// Play sound effects.
		StartCoroutine("PlaySoundForMilestoneSuccess", 0.2f);
		
		SetupQuitString(winMessage);
	}
	
	// Game logic.	
	private bool mOnMouseMoveCalled = false;
	/// <summary>
	/// Only records that movement happened and where; the raycasting and validation happen in
	/// OnUpdateGameStatusPlaying.
	/// </summary>
	private bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		if (IsQuitingGame())
		{
			return true;
		}

		mOnMouseMoveCalled = true;
		mMousePosition = pos;
		
		return true;
	}
    
    /// <summary>
    /// Set when OnStartGame finds the instruction script and starts it; isReadyForNix requires it.
    /// </summary>
    private bool mGameWasInited = false;
    /// <summary>
    /// The game counts as started once the instruction script is no longer running. With no
    /// instruction widget or script, this returns false, so clicks are treated as pre-game input.
    /// </summary>
    private bool IsGameStarted()
    {
        if (mInstructionsMinWidget != null)
        {
            MgConnectTheDotsInstructionUIScript instructScript = mInstructionsMinWidget.GetScript<MgConnectTheDotsInstructionUIScript>();
            if (instructScript != null)
            {
                return !instructScript.startRunning;
            }
        }

        return false;
    }

    private void DisappearInstructionUI()
    {
        if (mInstructionsMinWidget != null)
        {
            MgConnectTheDotsInstructionUIScript instructScript = mInstructionsMinWidget.GetScript<MgConnectTheDotsInstructionUIScript>();
            if (instructScript != null)
            {
                instructScript.StopRunning();
            }
        }
    }

	private bool mMouseLeftButtonDown = false;
	/// <summary>
	/// Before the game starts, a left press only dismisses the instructions. Afterwards, a left
	/// press begins a trace attempt if none is active, and releasing the button during a trace
	/// counts as a failure that plays the miss feedback and resets the attempt.
	/// </summary>
	private bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
        if ( IsGameStarted() == false )
        {
            if (isDown && key == Mouse.LeftMouse)
            {
                DisappearInstructionUI();
            }
            return true;
        }
        
		if (IsQuitingGame())
		{
			return true;
		}
		
		if (isDown)
		{
			if (key == Mouse.LeftMouse)
			{
				if (mMouseTracing == false)
				{
					mMouseLeftButtonDown = true;
					UpdateFirstDotObject(pos);
				}
			}
		} else {
			if (mMouseLeftButtonDown == true)
			{
				if (mMouseTracing == true)
				{
					mMouseTracing = false;
					mMouseLeftButtonDown = false;
					
					PlayAnimationAndSound(missAnimationName, "PlaySoundForGameFailed");
					StartoverGame();
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Starts the named sound coroutine, then plays the animation; the two run together.
	/// </summary>
	private void PlayAnimationAndSound(string animationName, string soundMethodName) {
		StartCoroutine (soundMethodName);
		PlayAnimation(animationName);
	}

	/// <summary>
	/// Plays the checkmark sound, then waits 0.3 s; the wait does not delay the caller because
	/// StartCoroutine returns at the first yield.
	/// </summary>
	private IEnumerator PlaySoundForMilestoneSuccess(float dtime)
	{
		SoundManager.Instance.Play ("SFX_mini_games_swap_checkmark", SoundManager.VolumeSource.Sounds, null);
		yield return new WaitForSeconds (0.3f);
	}
	
	private IEnumerator PlaySoundForWinSequence()
	{
		SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_ending_sequence"), SoundManager.VolumeSource.Sounds, false);
		yield return new WaitForSeconds (0.3f);
	}
	
	private IEnumerator PlaySoundForGameFailed()
	{
		SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_minor_failure"), SoundManager.VolumeSource.Sounds, false);
		yield return new WaitForSeconds (0.3f);
	}
	
	/// <summary>
	/// Removes background music only when some was configured, matching the SetBGM call in
	/// LayoutLoaded.
	/// </summary>
	public override void CloseMG()
	{
		if (String.IsNullOrEmpty(mAudioBGM) == false) {
			RemoveBGM();
		}

		base.CloseMG ();
	}
    
    /// <summary>
    /// The shake is allowed only after the instructions are dismissed and OnStartGame found the
    /// instruction script.
    /// </summary>
    protected override bool isReadyForNix()
    {
        return IsGameStarted() && mGameWasInited;
    }
    
    /// <summary>
    /// Alternates on each call: a fresh random direction normalized to unit length, then the
    /// reverse of the current direction. A random (0, 0) normalizes to zero, so that segment does
    /// not move.
    /// </summary>
    private Vector2 GetNewDirection()
    {
        if (mNixEffectDirectionSwitch == false)
        {
            float x = UnityEngine.Random.Range(-1.0f, 1.0f);
            float y = UnityEngine.Random.Range(-1.0f, 1.0f);
            Vector2 newDirection = new Vector2(x, y);
            mNixEffectDirectionSwitch = true;
            return newDirection.normalized;
        } else
        {
            mNixEffectDirectionSwitch = false;
            return -mNixEffectDirection;
        }
    }

    /// <summary>
    /// Starts the shake by recording the start time, the first direction and the position that the
    /// return phase eases back to. It also pauses the pattern script's own updates until OnUpdate
    /// restores them, and plays the shake sound.
    /// </summary>
    protected override void OnNixAction()
    {
        if (base.gameObject != null) {
            MgConnectTheDotsMeshPatternScript meshScript = base.gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
            if (meshScript != null ) {
                mNixEffectTime = Time.time;
                
                Vector2 newDirection = GetNewDirection();
                mNixEffectDirection = new Vector3(newDirection.x, newDirection.y, 0.0f);
                mNixEffectOriginalPosition = meshScript.patternGameObject.transform.position;
                mNixEffectNewPosition = meshScript.patternGameObject.transform.position;
                
                meshScript.stopUpdate = true;

                SoundManager.Instance.Play ("SFX_micro_games_tracing_shake_pattern_nix", SoundManager.VolumeSource.Sounds, null);
            }
        }
    }
}
