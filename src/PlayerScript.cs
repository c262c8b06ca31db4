/*
 * Drives the player avatar through a round as a per-frame state machine. Loading waits for the UI
 * flag, places the avatar off to the left and starts the intro. Initializing walks it to the
 * centre while the camera animation runs. Initialized waits for the mini-game audio, then ends the
 * before-start screen. Ready moves the avatar from horizontal input within playerBoundary and
 * picks strafe clips. Fade and FadeOut reset the scene for a restart and replay the intro. Won and
 * Failed, set by the UI, withdraw the ReadyForNix handler.
 */
using UnityEngine;

/// <summary>
/// Controller for the player, handles all the animations and players game logic.
/// </summary>
public class PlayerScript : Controller
{
    public enum GameState
    {
        Loading,
        Initializing,
        Initialized,
        Ready,
        Won,
        Failed,
        Fade,
        FadeOut
    }

    private const int mMaxMisses = 5;

    /// <summary>
    /// PlaneCollider increments this, EggdropGameUI reads it for icons and the loss check, and the
    /// UI zeroes it on restart.
    /// </summary>
    public int misses = 0;
    private GameObject mPlayer;
    /// <summary>
    /// Added back to x during Fade to undo the 10-unit shift that GameResult applies.
    /// </summary>
    internal const float hideBucket = 10f;
    private string currentAnimation;
    private CloneAvatarForMiniGame animationObject;
    private bool mNixCalled;

    // Animations stuff
    private const float playerEnters = 0.35f;
    /// <summary>
    /// Bone name searched under the avatar to find where the bucket is mounted.
    /// </summary>
    internal const string boneToAttach = "BONRhand";
    public AnimationClip strafeIdle;
    public AnimationClip strafeLeft;
    public AnimationClip strafeRight;
    public AnimationClip celebration;
    public AnimationClip disappointed;
    public AnimationClip idle;
    public AnimationClip run;
    public AnimationClip introIdle;
    public AudioSource bucketAudio;

    /// <summary>
    /// Names under which AddAnimations registers the clips. The internal ones are also played by
    /// EggdropGameUI.
    /// </summary>
    internal string idleAnimationName = "idle001";
    private string strafeIdleName = "strafeIdle001";
    private string strafeLeftName = "strafeLeft001";
    private string strafeRightName = "strafeRight001";
    internal string celebrationName = "celebration002";
    internal string disappointedName = "disappointed001";
    internal string runName = "run.twoHandedBucket";
    internal string introIdleName = "strafeIdleAccent001";
    /// <summary>
    /// Target of the intro walk: x = 0, with the avatar's starting y and z.
    /// </summary>
    private Vector3 initPlayerPosition;

    /// <summary>
    /// Zero means not yet captured. The first Initializing frame records the camera position so
    /// Fade can restore it.
    /// </summary>
    private Vector3 introCameraPosition = Vector3.zero;
    private float mAlpha;
    /// <summary>
    /// Seconds for a full fade. Alpha changes by deltaTime/2 each frame, so going from 0 to 1 takes
    /// 2 s.
    /// </summary>
    private float mAlphaSpeed = 2f;
    private bool mIsUILoaded;
    private IEnvironmentController controller = new JoystickAndPadMobileController(true, false, false);

    private GameState mState;

    public float horizontalSpeed = 3.5f;
    /// <summary>
    /// Static, so a value recomputed in Ready carries into later rounds. Loading and Fade also use
    /// it to place the avatar at the entry point.
    /// </summary>
    public static float playerBoundary = 2.3f;

    /// <summary>
    /// Write-only. EggdropGameUI sets it when the UI has loaded.
    /// </summary>
    public bool isUILoaded
    {
        set { mIsUILoaded = value; }
    }

    public GameState State
    {
        get { return mState; }
    }

    /// <summary>
    /// If no object named Player exists, the avatar setup below is skipped. Update still assumes
    /// mPlayer is set once the UI flag arrives.
    /// </summary>
    private void Awake()
    {
        mState = GameState.Loading;
        WindScript.Instance.StartWind();
        mPlayer = GameObject.Find("Player");

        //Reset position
        this.transform.localPosition = Vector3.zero;

        if (null != mPlayer)
        {
            animationObject = mPlayer.GetComponent<CloneAvatarForMiniGame>();

            mPlayer.AddComponent<AudioSource>().volume = SoundManager.Instance.soundVolume;
            mPlayer.transform.localRotation = Quaternion.Euler(0, 180, 0);
            AddAnimations();
        }

        // The input controller must be enabled before Ready polls its Horizontal axis.
        controller.OnEnable(this);
    }

    /// <summary>
    /// Shows the before-start screen and starts the camera animation. Walk waits for that animation
    /// to end before leaving Initializing.
    /// </summary>
    private void StartIntro()
    {
        MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_SHOWBEFORESTART, true);
        MiniGameManager.Instance.FindMiniGameCamera().gameObject.GetComponent<Animation>().Play();
        mState = GameState.Initializing;
    }

    /// <summary>
    /// Only switches to Fade; Update performs the reset over the following frames.
    /// </summary>
    internal void RestartGame()
    {
        mState = GameState.Fade;
    }

    internal void Win()
    {
        mState = GameState.Won;
    }

    internal void Lose()
    {
        mState = GameState.Failed;
    }

    /// <summary>
    /// Each frame moves the avatar a deltaTime fraction of the remaining gap, so it slows as it
    /// arrives; at 60 fps it covers about 1/60 of the gap per frame. Within 0.1 units it faces 180
    /// degrees and idles. The state advances only after the camera animation has stopped.
    /// </summary>
    private void Walk(Vector3 targetPos)
    {
        if (Vector3.Distance(targetPos, mPlayer.transform.localPosition) > 0.1f)
        {
            animationObject.playerAnimation.CrossFade(runName, 0.3f);
            mPlayer.transform.localRotation = Quaternion.Euler(0, 90, 0);
            mPlayer.transform.localPosition = Vector3.Lerp(mPlayer.transform.localPosition, targetPos, Time.deltaTime);
        }
        else
        {
            mPlayer.transform.localRotation = Quaternion.Euler(0, 180, 0);
            animationObject.playerAnimation.CrossFade(introIdleName, 0.1f);
            if (false == MiniGameManager.Instance.FindMiniGameCamera().gameObject.GetComponent<Animation>().isPlaying)
            {
                mState = GameState.Initialized;
            }
        }
    }

    private void Update()
    {
        if (MiniGameManager.Instance.IsPaused)
        {
            return;
        }

        switch (mState)
        {
            case GameState.Loading:
                {
                    // Places the avatar at x = -playerBoundary - playerEnters, for example -2.3 -
                    // 0.35 = -2.65, just outside the play range.
                    if (mIsUILoaded == true)
                    {
                        AttachBucket(mPlayer);

                        mPlayer.transform.localPosition = new Vector3(-playerBoundary - playerEnters,
                                this.transform.localPosition.y - 0.2626953f, this.transform.localPosition.z + 0.55f);

                        initPlayerPosition = new Vector3(0, mPlayer.transform.localPosition.y, mPlayer.transform.localPosition.z);

                        StartIntro();
                    }
                    break;
                }
            case GameState.Initializing:
                {
                    if (introCameraPosition == Vector3.zero)
                    {
                        introCameraPosition = MiniGameManager.Instance.FindMiniGameCamera().transform.localPosition;
                    }
                    Walk(initPlayerPosition);
                    break;
                }

            case GameState.Fade:
                {
                    // Once alpha reaches 1 the screen is fully covered. The camera, the bucket
                    // holder and the avatar are then reset while hidden.
                    mAlpha += Time.deltaTime / mAlphaSpeed;
                    if (mAlpha >= 1.0f)
                    {
                        mAlpha = 1.0f;
                        MiniGameManager.Instance.FindMiniGameCamera().transform.rotation = Quaternion.Euler(Vector3.zero);
                        MiniGameManager.Instance.FindMiniGameCamera().transform.localPosition = introCameraPosition;
                        this.transform.localPosition = new Vector3(this.transform.localPosition.x + hideBucket, this.transform.localPosition.y,
                                                               this.transform.localPosition.z);
                        mPlayer.transform.localPosition = new Vector3(-playerBoundary - playerEnters, initPlayerPosition.y, initPlayerPosition.z);
                        mState = GameState.FadeOut;
                    }
                    MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_FADE, mAlpha);
                    break;
                }

            case GameState.FadeOut:
                {
                    // When alpha returns to 0, StartIntro switches back to Initializing for a
                    // fresh intro walk.
                    mAlpha -= Time.deltaTime / mAlphaSpeed;
                    if (mAlpha <= 0.0f)
                    {
                        mAlpha = 0f;
                        TaskGUI.Instance.RestoreQuitButton();
                        StartIntro();
                    }
                    MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_FADE, mAlpha);
                    break;
                }

            case GameState.Initialized:
                {
                    animationObject.playerAnimation.CrossFade(strafeIdleName, 0.1f);
                    // Waits until the mini-game object's AudioSource stops. Ending the
                    // before-start screen then starts the main music and enables pausing.
                    if (false == MiniGameManager.Instance.FindMiniGameObject().GetComponent<AudioSource>().isPlaying)
                    {
                        mState = GameState.Ready;
                        MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_SHOWBEFORESTART, false);
                    }
                    break;
                }

            case GameState.Ready:
                {
                    if (!mNixCalled)
                    {
                        // Registers OnNixAction under ReadyForNix once per round. Won or Failed
                        // withdraws it by sending null.
                        NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", OnNixAction);
                        mNixCalled = true;
                    }

                    currentAnimation = strafeIdleName;
                    float horizAxis = controller.GetAxis("Horizontal");

                    // For example, axis 1 at 3.5 units/s over a 0.02 s frame moves the avatar 0.07
                    // units.
                    mPlayer.transform.localPosition += new Vector3(horizAxis * Time.deltaTime * horizontalSpeed, 0, 0);

                    if (horizAxis != 0)
                    {
                        // Scales the boundary with the window's aspect ratio. For example, a
                        // 1024x768 window gives 2.3 × 1.333 / 1.776199 ≈ 1.73.
                        playerBoundary = 2.3f * (UIManager.Instance.windowSize.x / UIManager.Instance.windowSize.y) /
                            1.776199f;

                        if (horizAxis > 0)
                        {
                            currentAnimation = strafeLeftName;
                        }
                        else
                        {
                            currentAnimation = strafeRightName;
                        }
                    }

                    #region restrict movement of the player
                    // Clamps x into root ± playerBoundary only when it is at or past an edge. For
                    // example, with the root at 0 and a boundary of 2.3, x = 2.4 becomes 2.3.
                    if (mPlayer.transform.position.x <= WindScript.Instance.miniGameRoot.localPosition.x - playerBoundary ||
                        mPlayer.transform.position.x >= WindScript.Instance.miniGameRoot.localPosition.x + playerBoundary)
                    {
                        float xValue = Mathf.Clamp(mPlayer.transform.position.x, WindScript.Instance.miniGameRoot.localPosition.x - playerBoundary, WindScript.Instance.miniGameRoot.localPosition.x + playerBoundary);
                        Vector3 xPosition = new Vector3(xValue, mPlayer.transform.position.y, mPlayer.transform.position.z);
                        mPlayer.transform.position = xPosition;
                    }
                    #endregion

                    if (null != animationObject && null != mPlayer && null != animationObject.playerAnimation)
                    {
                        // Returning to idle crossfades in 0.1 s; switching to a strafe takes 0.5
                        // s.
                        if (currentAnimation == strafeIdleName)
                        {
                            animationObject.playerAnimation.CrossFade(currentAnimation, 0.1f);
                        }
                        else
                        {
                            animationObject.playerAnimation.CrossFade(currentAnimation, 0.5f);
                        }
                    }

                    break;
                }
            case GameState.Won:
            case GameState.Failed:
                {
                    if (mNixCalled)
                    {
                        NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", null);
                        mNixCalled = false;
                    }
                    break;
                }
            default:
                break;
        }

    }

    private void OnDestroy()
    {
        // Undoes AddAnimations so the clips do not stay on the avatar after this object is gone.
        RemoveAnimations();
        WindScript.Instance.KillWind();
    }

    /// <summary>
    /// Attach bucket to the players hand.
    /// </summary>
    public void AttachBucket(GameObject targetObj)
    {
        // Parents this object to the mount bone under the avatar's Animation object and moves its
        // renderers to the avatar's layer. It then applies a fixed local pose and adds the
        // AudioSource that PlaneCollider uses for miss sounds.
        if (targetObj == null)
        {
            Debug.LogError("Passing in null targetObj");
            return;
        }

        Animation theAnimation = targetObj.GetComponentInChildren<Animation>();
        if (theAnimation == null)
        {
            Debug.LogError("Failed to find Animation");
            return;
        }

        GameObject tempObj = theAnimation.gameObject;

        GameObject mountPoint = AvatarManager.FindTransformInChildren(tempObj.transform, PlayerScript.boneToAttach).gameObject;

        if (mountPoint != null)
        {
            transform.parent = mountPoint.transform;
            Renderer[] attachedMesh = this.transform.gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in attachedMesh)
            {
                renderer.gameObject.layer = ((targetObj.layer));
            }

            transform.localEulerAngles = new Vector3(283.6f, 89f, 89f);
            transform.localPosition = new Vector3(-0.0834958f, -0.06650654f, -0.221075f);
        }
        else
        {
            Debug.LogError("Failed to find mountPoint");
        }

        // Added even when no mount point was found.
        bucketAudio = this.transform.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Registers each public clip under its name on the avatar's animation. Update and
    /// EggdropGameUI play the clips by these names.
    /// </summary>
    private void AddAnimations()
    {
        animationObject.playerAnimation.GetComponent<Animation>().AddClip(strafeIdle, strafeIdleName);
        animationObject.playerAnimation.GetComponent<Animation>().AddClip(strafeLeft, strafeLeftName);
        animationObject.playerAnimation.GetComponent<Animation>().AddClip(strafeRight, strafeRightName);
        animationObject.playerAnimation.GetComponent<Animation>().AddClip(idle, idleAnimationName);
        animationObject.playerAnimation.GetComponent<Animation>().AddClip(celebration, celebrationName);
        animationObject.playerAnimation.GetComponent<Animation>().AddClip(disappointed, disappointedName);
        animationObject.playerAnimation.GetComponent<Animation>().AddClip(run, runName);
        animationObject.playerAnimation.GetComponent<Animation>().AddClip(introIdle, introIdleName);
    }

    private void RemoveAnimations()
    {
        if (null == animationObject)
        {
            UnityEngine.Debug.LogWarning("animationObject is null");
            return;
        }

        animationObject.playerAnimation.GetComponent<Animation>().RemoveClip(strafeIdleName);
        animationObject.playerAnimation.GetComponent<Animation>().RemoveClip(strafeLeftName);
        animationObject.playerAnimation.GetComponent<Animation>().RemoveClip(strafeRightName);
        animationObject.playerAnimation.GetComponent<Animation>().RemoveClip(idleAnimationName);
        animationObject.playerAnimation.GetComponent<Animation>().RemoveClip(celebrationName);
        animationObject.playerAnimation.GetComponent<Animation>().RemoveClip(disappointedName);
        animationObject.playerAnimation.GetComponent<Animation>().RemoveClip(runName);
        animationObject.playerAnimation.GetComponent<Animation>().RemoveClip(introIdleName);
    }

    /// <summary>
    /// Handler sent with ReadyForNix. It notifies ActivateTinting and changes the wind direction.
    /// </summary>
    private void OnNixAction()
    {
        NotificationService<bool>.Notify("ActivateTinting", true);
        WindScript.Instance.ChangeWindDirection();
    }

    /// <summary>
    /// Handle the input events.
    /// </summary>
    /// <param name="startEvent">whether the event starts or ends</param>
    /// <param name="eventType">the type of the event</param>
    /// <param name="key">the key</param>
    public override bool OnInputEvent(bool startEvent, InputEventType eventType, KeyCode key)
    {
        // Input is polled through the controller in Update, so no event is consumed here.
        return false;
    }
}
