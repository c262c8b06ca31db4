/*
 * Hosts a puzzle inside the microgame framework: SetConfiguration creates the configured
 * PuzzleBase subclass by class name, passes it the configuration and asks it to load its assets.
 * Once loading calls back, OnLoadGameAssetCallback sets up the UI, audio and an instruction panel,
 * whose timeout or a left click stops it and starts the puzzle through InstructionUICallback. Each
 * frame, Update and OnGUI forward to the puzzle, and DoesWinGame starts the win sequence once the
 * puzzle sets showDone. CleanUp and CleanUpUI unregister handlers, destroy the instruction widget
 * and release downloaded assets.
 */
using System;

public class PuzzleGame : MicroGameBehaviour
{
    public delegate void OnLoadGameAssetDelegate();
    protected bool mQuitting = false;
	public PuzzleBase mPuzzleGame = null;
    public static int mGameLayer = RaycastLayer.Hidden;
    /// <summary>
    /// Time the instruction panel started, used to ignore early clicks.
    /// </summary>
    float _mInstructionUITimer = 0;

    public void OnLoadGameAssetCallback()
    {
        // Without a root widget the method stops here, so no instruction panel, mouse handlers or
        // game start follow.
        microgameWidget = mPuzzleGame.OnGetRootUILayoutWidget();
        if(microgameWidget == null)
        {
            UnityEngine.Debug.LogError("PuzzleGame: Failed to get microgameWidget");
            return;
        }

        ChangeInstructionText();

        InitEffects();
        if (!string.IsNullOrEmpty(mAudioBGM))
        {
            SetBGM();
        }

        UIWidget lInstructionUIWidget = mPuzzleGame.OnGetInstructionUIWidget();
        if (lInstructionUIWidget != null)
        {
            // Mouse handlers and the start time are registered only when this script attaches, and
            // only this path links the panel to StartGame.
            PuzzleGameInstructionUIScript lInstructionUIWidgetScript = lInstructionUIWidget.AddScript<PuzzleGameInstructionUIScript>();
            if (lInstructionUIWidgetScript != null)
            {
                lInstructionUIWidgetScript.mCallback  = InstructionUICallback;
                lInstructionUIWidgetScript.StartRunning();
                Mouse.Instance.AddOnButton(mGameLayer, OnMouseButtonPuzzleGame);
                Mouse.Instance.AddOnMove(mGameLayer, OnMouseMovePuzzleGame);
                _mInstructionUITimer = UnityEngine.Time.time;
            }
        }
    }

	void Awake()
	{
		winMessage = "WinPuzzleGame";
		loseMessage = "LosePuzzleGame";
		
	    // Marks the active task item inactive while the microgame runs.
	    UnityEngine.GameObject taskActiveItem = TaskActionItem.ActiveTaskActionItem;
	    if (taskActiveItem)
	    {
	        TaskActionItem taskActiveItemComponents = taskActiveItem.GetComponent<TaskActionItem>();
	        if (taskActiveItemComponents)
	        {	
	            taskActiveItemComponents.inactiveDuringMicrogame = true;
	        }
	    }
	}

    /// <summary>
    /// The game counts as started once the instruction script stops running; without the widget or
    /// script it reports false.
    /// </summary>
    bool IsGameStarted()
    {
        UIWidget lInstructionUIWidget = mPuzzleGame.OnGetInstructionUIWidget();
        if(lInstructionUIWidget != null)
        {
            PuzzleGameInstructionUIScript lInstructionUIScript = lInstructionUIWidget.GetScript<PuzzleGameInstructionUIScript>();
            if(lInstructionUIScript != null)
            {
                return lInstructionUIScript.startRunning == false;
            }
        }

        return false;
    }

    bool OnMouseButtonPuzzleGame(UnityEngine.KeyCode key, UnityEngine.Vector2 pos, bool isDown)
    {
        UIWidget lInstructionUIWidget = mPuzzleGame.OnGetInstructionUIWidget();
        if (lInstructionUIWidget != null)
        {
            PuzzleGameInstructionUIScript lInstructionUIScript = lInstructionUIWidget.GetScript<PuzzleGameInstructionUIScript>();
            if (lInstructionUIScript != null)
            {
                if (lInstructionUIScript.startRunning)
                {
                    // Only a left-button press more than 0.5 s after the panel appeared dismisses
                    // it; true is returned in every case.
                    if (isDown && key == UnityEngine.KeyCode.Mouse0 && (UnityEngine.Time.time - _mInstructionUITimer) > .5f)
                    {
                        DisappearInstructionUI();
                    }
                }
            }
        }

        return true;
    }

    bool OnMouseMovePuzzleGame(UnityEngine.Vector2 pos, UnityEngine.Vector2 delta, bool dragging)
    {
        UIWidget lInstructionUIWidget = mPuzzleGame.OnGetInstructionUIWidget();
        if (lInstructionUIWidget != null)
        {
            PuzzleGameInstructionUIScript lInstructionUIScript = lInstructionUIWidget.GetScript<PuzzleGameInstructionUIScript>();
            if (lInstructionUIScript != null && !lInstructionUIScript.startRunning && mPuzzleGame != null)
            {
            }
        }

        return true;
    }

    /// <summary>
    /// Invoked by the instruction script's StopRunning; the visible argument is not used.
    /// </summary>
    public void InstructionUICallback(bool visible)
    {
        if (mPuzzleGame != null)
        {
            mPuzzleGame.StartGame();
        }
    }

    void Update()
    {
        base.OnUpdate();

        if(mPuzzleGame != null)
        {
            mPuzzleGame.OnUpdateGame();
            if (!mQuitting)
            {
                DoesWinGame();
            }
        }
    }

    void OnGUI()
    {
        if(mPuzzleGame != null)
        {
            mPuzzleGame.OnGUIGame();
        }
    }

    protected void DoesWinGame()
    {
        if(mPuzzleGame != null)
        {
            if(mPuzzleGame.showDone && !mQuitting)
            { 
                // Set before the win sequence starts, so later frames skip it and it fires once.
                mQuitting = true;
                DeInitializeNix();
                StartGoodJobSequence();
                PlayAnimationAndSound(lastHitAnimationName, "PlaySoundForWinSequence");
            }
        }
    }

	/// <summary>
	/// Unregisters the mouse handlers, strips and destroys the instruction widget, and lets the
	/// puzzle release its resources before dropping it and calling the base cleanup.
	/// </summary>
	protected override void CleanUp()
	{
        if(mPuzzleGame != null)
        {
            Mouse.Instance.RemoveOnButton(OnMouseButtonPuzzleGame);
            Mouse.Instance.RemoveOnMove(OnMouseMovePuzzleGame);
            UIWidget lInstructionUIWidget = mPuzzleGame.OnGetInstructionUIWidget();
            if(lInstructionUIWidget != null)
            {
                lInstructionUIWidget.RemoveScript<PuzzleGameInstructionUIScript>();
                lInstructionUIWidget.DestroySelf();
                lInstructionUIWidget = null;
            }
            if(mPuzzleGame != null)
            {
                mPuzzleGame.OnDestroyGame();
                mPuzzleGame.texture = null;
                mPuzzleGame = null;
            }
        }
		
		base.CleanUp();
	}

	
	protected override void CleanUpUI()
	{
        UIManager.Instance.RemoveSkin("UI/Skins/Task/PuzzleGames/SwapPuzzle_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Task/PuzzleGames/JigSaw_Texture.txt");
        if (mPuzzleGame != null)
        {
            // Downloaded assets are unloaded only while mPuzzleGame is still set.
            foreach (string path in mPuzzleGame.paths)
            {
                DownloadManager.Instance.ConditionalUnload(path);
            }
        }
		base.CleanUpUI();
	}
	
	public override void CloseMG()
	{
        if (!string.IsNullOrEmpty(mAudioBGM))
        {
            RemoveBGM();
        }

        base.CloseMG();
    }

 	/// <summary>
 	/// The puzzle reads its settings in OnSetupConfiguration before OnLoadGameAsset, which receives
 	/// OnLoadGameAssetCallback to continue setup. A type not derived from PuzzleBase gives null
 	/// through as and is logged, while a name Type.GetType can't resolve makes
 	/// Activator.CreateInstance throw ArgumentNullException.
 	/// </summary>
 	public void SetConfiguration(IMicrogameConfiguration config)
	{
		PuzzleGameConfiguration gameConfig = config as PuzzleGameConfiguration;
		if(gameConfig == null)
		{
			Debugger.LogError("PuzzleGame: PuzzleGameConfiguration = null");
			return;
		}
		
		mAudioBGM = gameConfig.audio_bgm;		
		mPuzzleGame = Activator.CreateInstance(Type.GetType(gameConfig.mGameClassName)) as PuzzleBase;
		if(mPuzzleGame == null)
		{
			Debugger.LogError("PuzzleGame: Failed to call Activator.CreateInstance");
			return;
		}
		
		mPuzzleGame.OnSetupConfiguration(gameConfig);
		mInstruction = gameConfig.instruction;
        mPuzzleGame.OnLoadGameAsset(OnLoadGameAssetCallback);
	}

    void DisappearInstructionUI()
    {
        UIWidget lInstructionUIWidget = mPuzzleGame.OnGetInstructionUIWidget();
        if (lInstructionUIWidget != null)
        {
            PuzzleGameInstructionUIScript lInstructionUIScript = lInstructionUIWidget.GetScript<PuzzleGameInstructionUIScript>();
            if (lInstructionUIScript != null)
            {
                lInstructionUIScript.StopRunning();
            }
        }
    }

    /// <summary>
    /// StartCoroutine with a string starts the coroutine method of that name on this behaviour
    /// alongside the animation.
    /// </summary>
    private void PlayAnimationAndSound(string animationName, string soundMethodName)
    {
        StartCoroutine(soundMethodName);
        PlayAnimation(animationName);
    }
}
