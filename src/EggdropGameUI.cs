/*
 * Runs the egg-drop game screen. It binds the miss icons and pause buttons from the layout, shows
 * the player's miss count on those icons each frame, and decides when a round ends. OnUpdate polls
 * the PlayerScript under the mini-game object. When misses reach the allowed count, or OnWinGame
 * is called, GameResult runs once: it clears the field, plays a celebration or disappointed clip
 * and stores its end time in timeToWait. After that time OnUpdate returns the avatar to idle and
 * either ends the game as a win or loops the lose music.
 */
using UnityEngine;
using System;

/// <summary>
/// The GUI for the EggDrop game, controls all the UI elements and handles UI events.
/// </summary>
public class EggdropGameUI : BaseMiniGameUI
{
    /// <summary>
    /// Container that holds the miss icons; Load_Starter looks up each icon under it.
    /// </summary>
    private UIWidget score;
    /// <summary>
    /// One icon per miss slot, looked up by the name Missed plus a 1-based index. OnUpdate switches
    /// icon misses-1 to the missed face.
    /// </summary>
    public UISubPicture[] missed = new UISubPicture[5];
    private PlayerScript playerScript;
    /// <summary>
    /// The constructor replaces this with the difficulty setting, so 5 only holds before
    /// construction finishes.
    /// </summary>
    private int mMaxMisses = 5;
    /// <summary>
    /// GameResult sets this so the result logic runs once per round; OnRestartGame clears it.
    /// </summary>
    private bool mGameOver;
    /// <summary>
    /// Absolute Time.time at which the end clip finishes. OnUpdate does not finish the round before
    /// this time.
    /// </summary>
    private float timeToWait;
    /// <summary>
    /// The single music source that every PlayAudioClip call in this class uses.
    /// </summary>
    private AudioSource mBGM;
    private UIButton mPause;
    private UIButton mUnpause;

    /// <summary>
    /// default constructor
    /// </summary>
    /// <param name="layoutName">name of the layout file</param>
    public EggdropGameUI(string layoutName, string skinName, string rootNameOfLayout, string playerName)           
        : base(layoutName, skinName, rootNameOfLayout, playerName)
    {
        // The source is added at construction, so it exists before OnInit or Show_BeforeStartGame
        // plays music.
        mBGM = MiniGameManager.Instance.FindMiniGameObject().AddComponent<AudioSource>();
        mMaxMisses = EggDropGameDifficultySettings.Instance.errorsAllowed;
        mGameOver = false;
    }

    /// <summary>
    /// initialize the UI (called when any time the UI is loaded).
    /// </summary>
    /// <returns>return false if initialization fails</returns>
    protected override bool OnInit()
    {
        try
        {
            base.OnInit();

            // Load_Starter must run before anything reads missed, mPause or mUnpause.
            if (false == Load_Starter(rootWidget))
            {
                Debug.LogError("ERROR! LoadStarter");
                return false;
            }
            // The player script may not exist yet at this point. OnUpdate repeats this lookup each
            // frame until it succeeds.
            playerScript = MiniGameManager.Instance.FindMiniGameObject().GetComponentInChildren<PlayerScript>();
            if (null != playerScript)
            {
                // PlayerScript stays in its Loading state until it receives this flag as true.
                playerScript.isUILoaded = isUILoaded;
            }
            return true;
        }
        catch
        {
            // Any exception from the base init, the layout binding or the lookup ends up here and
            // makes init fail.
            Debug.LogError("EggdropGameUI: playerScript not initialized");
            return false;
        }
    }

    /// <summary>
    /// Call this function when each frame updating.
    /// </summary>
    public override void OnUpdate()
    {
        // Nothing advances while paused or while the task menu is hidden, so misses are neither
        // shown nor checked then.
        if (MiniGameManager.Instance.IsPaused || !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Task))
        {
            return;
        }

        if (null == playerScript)
        {
            if (null == MiniGameManager.Instance.FindMiniGameObject())
            {
                Debug.LogError("can't find minigameobject");
                return;
            }
            playerScript = MiniGameManager.Instance.FindMiniGameObject().GetComponentInChildren<PlayerScript>();
            if (null == playerScript)
            {
                Debug.LogError("can't find PlayerScript");
                return;
            }
            playerScript.isUILoaded = isUILoaded;
        }

        // Marks the icon for the latest miss; for example, misses = 3 sets missed[2], and earlier
        // icons were set on earlier frames. The mGameOver check freezes the icons once the result
        // is decided.
        if (playerScript.misses > 0 && playerScript.misses <= mMaxMisses && !mGameOver)
        {
            missed[playerScript.misses - 1].SetFace("Icon Missed", true);
        }

        // Reaching the allowed count loses the round. GameResult's own guard stops it from running
        // twice.
        if (playerScript.misses >= mMaxMisses && !mGameOver)
        {
            GameResult(false); // Game Over
        }

        // Runs on every frame after the end clip's time has passed. The isPlaying checks keep the
        // end music from restarting each frame.
        if (mGameOver && Time.time > timeToWait)
        {

            mPlayer.GetComponent<CloneAvatarForMiniGame>().playerAnimation.Play(playerScript.idleAnimationName);
            // A miss count below the limit means the round ended through OnWinGame, not through
            // misses.
            if (playerScript.misses < mMaxMisses)
            {
                if (!mBGM.isPlaying)
                {
                    PlayAudioClip("BGM_mini_games_egg_drop_win_pause", mBGM, true);
                }
                MiniGameManager.Instance.EndGame(true);
            }
            else
            {
                if (!mBGM.isPlaying)
                {
                    PlayAudioClip("BGM_mini_games_egg_drop_lose_pause", mBGM, true);
                }
            }
        }
    }

    /// <summary>
    /// External win report. It goes through the same single-run GameResult as a loss.
    /// </summary>
    public override void OnWinGame()
    {
        base.OnWinGame();
        GameResult(true);
    }

    /// <summary>
    /// Removes the spawner component so nothing new drops. Destroys every EggScript object whose
    /// name contains Clone, which covers renamed eggs and instantiated decoys. Adds an
    /// EndGameCamera aimed at a head marker one unit above the player.
    /// </summary>
    private void EndingAnimation()
    {
        // destroy the spawner
        UnityEngine.Object.Destroy(GameObject.Find("SpawnObject").GetComponent<SpawnerScript>());

        // destroy all the eggs
        EggScript[] eggs = UnityEngine.Object.FindObjectsOfType(typeof(EggScript)) as EggScript[];
        foreach (EggScript egg in eggs)
        {
            if (egg.gameObject.name.Contains("Clone"))
            {
                UnityEngine.Object.Destroy(egg.gameObject);
            }
        }

        // find the camera target
        GameObject target = GameObject.Find("head");
        // Reuses an existing head object or creates one. OnUnload destroys it.
        if (target == null)
        {
            target = new GameObject("head");
        }

        target.transform.position = new Vector3(mPlayer.transform.position.x,
                                        mPlayer.transform.position.y + 1f, mPlayer.transform.position.z);

        EndGameCamera cameraScript = MiniGameManager.Instance.FindMiniGameCamera().gameObject.AddComponent<EndGameCamera>();
        cameraScript.target = target.transform;
        // Framing values for the closing shot: 6.8 units from the marker with no extra height.
        cameraScript.distance = 6.8f;
        cameraScript.height = 0f;
        cameraScript.rotationDamping = -3f;
    }

    /// <summary>
    /// Runs the end of a round once. It clears the field, shifts the bucket holder aside, plays the
    /// result clip, records its end time, and then calls Win or Lose.
    /// </summary>
    private void GameResult(bool isWin)
    {
        if (mGameOver)
        {
            return;
        }
        mGameOver = true;

        EndingAnimation();

        // Moves the PlayerScript object 10 units left in local space. PlayerScript adds hideBucket
        // (10) back to x during a restart fade.
        playerScript.transform.localPosition = new Vector3(playerScript.transform.localPosition.x - 10, playerScript.transform.localPosition.y, playerScript.transform.localPosition.z);
        CloneAvatarForMiniGame animationObject = null;
        if (null != mPlayer)
        {
            animationObject = mPlayer.GetComponent<CloneAvatarForMiniGame>();
        }

        if (isWin)
        {
            if (null != animationObject)
            {
                animationObject.playerAnimation.Play(playerScript.celebrationName);
                // For example, a 2.5 s clip starting at time 40 gives timeToWait = 42.5.
                timeToWait = animationObject.playerAnimation[playerScript.celebrationName].clip.length + Time.time;
            }
            // Without an avatar component, timeToWait keeps its previous value, so OnUpdate may
            // finish on the next frame.
            Win();
        }
        else
        {
            if (null != animationObject)
            {
                animationObject.playerAnimation.Play(playerScript.disappointedName);
                timeToWait = animationObject.playerAnimation[playerScript.disappointedName].clip.length + Time.time;
            }
            Lose();
        }
    }

    /// <summary>
    /// Call this function when the mini-game is ended.
    /// </summary>
    public override void OnEndGame()
    {
        base.OnEndGame();
    }

    /// <summary>
    /// Removes the pause listeners, moves PlayerScript to Won, stops the wind and plays the
    /// non-looping win music.
    /// </summary>
    private void Win()
    {
        EnablePausing(false);

        playerScript.Win();
        WindScript.Instance.StopWind();

        PlayAudioClip("BGM_mini_games_egg_drop_win", mBGM, false);
    }

    private void Lose()
    {
        EnablePausing(false);

        playerScript.Lose();
        // Only the loss path reports to the manager here, passing the miss count. The win path
        // reaches EndGame later from OnUpdate.
        MiniGameManager.Instance.LoseGame(playerScript.misses);
        WindScript.Instance.StopWind();

        PlayAudioClip("BGM_mini_games_egg_drop_lose", mBGM, false);
    }

    /// <summary>
    /// Call this function when the UI is unloaded.
    /// </summary>
    public override void OnUnload()
    {
        base.OnUnload();
        // Removes the camera marker that EndingAnimation created or reused.
        UnityEngine.Object.Destroy(GameObject.Find("head"));
    }

    /// <summary>
    /// Call this to restart the UI
    /// </summary>
    public override void OnRestartGame()
    {
        // Clears the game-over flag, resets every icon to the unmissed face and zeroes the shared
        // miss counter.
        base.OnRestartGame();

        mGameOver = false;
        
        foreach(UISubPicture subpic in missed)
        {
            subpic.SetFace("Icon Miss", true);
        }

        playerScript.misses = 0;
    }

    /// <summary>
    /// Binds widgets by name and returns true whether or not each lookup succeeds.
    /// </summary>
    private bool Load_Starter(UIWidget root)
    {
        score = root.FindWidget("microEggdrop");

        // For example, with errorsAllowed 3, Missed1 to Missed3 are made visible and Missed4 and
        // Missed5 keep their layout visibility.
        for (int i = 0; i < missed.Length; i++)
        {
            missed[i] = score.FindWidget("Missed" + (i + 1).ToString()) as UISubPicture;
            if (i < mMaxMisses)
            {
                missed[i].visible = true;
            }
        }

        // Either button may be missing, so PauseExist guards every use of them.
        mPause = root.FindWidget("btnPause") as UIButton;
        mUnpause = root.FindWidget("btnUnPause") as UIButton;
        return true;
    }

    /// <summary>
    /// Click handler. It hides Pause, shows Unpause, marks the pause as button-driven and pauses
    /// through the manager.
    /// </summary>
    private void Pause(UIWidget widget, KeyCode key, Vector2 pos)
    {
        if (!PauseExist())
        {
            return;
        }

        mPause.visible = false;
        mUnpause.visible = true;
        MiniGameManager.Instance.PausedByButton = true;
        MiniGameManager.Instance.PauseGame();
    }

    /// <summary>
    /// Reverse of Pause: it swaps the buttons back, clears the button flag and resumes.
    /// </summary>
    private void Unpause(UIWidget widget, KeyCode key, Vector2 pos)
    {
        if (!PauseExist())
        {
            return;
        }

        mPause.visible = true;
        mUnpause.visible = false;
        MiniGameManager.Instance.PausedByButton = false;
        MiniGameManager.Instance.UnpauseGame();
    }

    private bool PauseExist()
    {
        return (null != mPause) && (null != mUnpause);
    }

    /// <summary>
    /// Attaches or removes the click listeners on both buttons. It does nothing if either button is
    /// absent.
    /// </summary>
    private void EnablePausing(bool enable)
    {
        if (!PauseExist())
            return;

        if (enable)
        {
            mPause.AddScript<USEventListener>().onMouseClick = this.Pause;
            mUnpause.AddScript<USEventListener>().onMouseClick = this.Unpause;
        }
        else
        {
            mPause.RemoveScript<USEventListener>();
            mUnpause.RemoveScript<USEventListener>();
        }
    }

    /// <summary>
    /// Show/hide everything.
    /// </summary>
    /// <param name="visible">visible or invisible</param>
    public override void ShowAll(bool visible)
    {
        // Deliberately does nothing; Show_Starter and Show_BeforeStartGame control visibility
        // instead.
        return;
    }

    /// <summary>
    /// Show/hide Starter.
    /// </summary>
    /// <param name="visible">visible or invisible</param>
    public void Show_Starter(bool visible, int time)
    {
        // The time argument is not used.
        if (null != rootWidget)
        {
            rootWidget.visible = visible;
        }
    }

    /// <summary>
    /// Show the Screen before start of the game.
    /// </summary>
    /// <param name="visible">visible or invisible</param>
    public void Show_BeforeStartGame(bool visible)
    {
        // PlayerScript calls this with true when the intro starts and with false when play begins.
        // The intro plays once with pausing off; the main music loops with pausing on.
        if (visible)
        {
            PlayAudioClip("BGM_mini_games_egg_drop_intro", mBGM, false);
            EnablePausing(false);
        }
        else
        {
            PlayAudioClip("BGM_mini_games_egg_drop_main", mBGM, true);
            EnablePausing(true);
        }

        if (null == rootWidget)
            return;

        // Fills the Body text with the game info and shows or hides its parent panel along with
        // the intro.
        UITextArea text = rootWidget.FindWidget("Body") as UITextArea;
        if (null != text)
        {
            text.text = MiniGameManager.Instance.GetGameInfo();
            text.parent.visible = visible;
        }
    }
}
