/*
 * Drives one in-game nix through intro, loop, outro and removal, using time stamps that Update
 * checks every frame. StartAnimations finds the nix model under a child named "theNix". It plays
 * the intro on both this object and that model, and sets mStartTime to the moment the intro ends.
 * Update then waits actionDelay more seconds, and for NixManager to allow it, before crossfading
 * to the outro. Halfway through the outro the action handler runs, and when the outro ends the
 * parent object is destroyed and the asset unloaded. A click or a "RemoveNix" notification skips
 * the action and schedules only the removal.
 */
using UnityEngine;

public class GameNixController : BaseNixController
{
	// Timing for the game nix
    private float mActionDelay;
    /// <summary>
    /// mStartTime, mActionTime and mRemoveTime hold absolute Time.time values; zero means the phase
    /// is not pending, and Update zeroes each one when it fires.
    /// </summary>
    private float mStartTime;
    private float mActionTime;
    private float mRemoveTime;
    private string mCurrentNix = string.Empty;
    /// <summary>
    /// Set once the outro starts; from then on OnMouseDown no longer removes the nix.
    /// </summary>
    private bool mActivated = false;
    /// <summary>
    /// Makes OnMouseDown schedule removal at most once.
    /// </summary>
    private bool mRemoved = false;
    private UIWidget mRenderWidget = null;
    private Camera mMainCamera = null;
    private GameObject mNix;

    private NixRandomizer.NixActionHandler mNixActionHandler = null;

    public string currentNix
    {
        get { return mCurrentNix; }
        set { mCurrentNix = value; }
    }

    public float actionDelay
    {
        get { return mActionDelay; }
        set { mActionDelay = value; }
    }

    public bool activated
    {
        get { return mActivated; }
    }

    public UIWidget renderWidget
    {
        get { return mRenderWidget; }
        set { mRenderWidget = value; }
    }

    public Camera mainCamera
    {
        get { return mMainCamera; }
        set { mMainCamera = value; }
    }

    public NixRandomizer.NixActionHandler nixActionHandler
    {
        get { return mNixActionHandler; }
        set { mNixActionHandler = value; }
    }

    public void StartAnimations()
    {
        // Find the nix
        for (int i = 0; i < transform.childCount && mNix == null; ++i)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.name == "theNix" && child.transform.childCount > 0)
            {
                // Only the first child of a matching "theNix" object is taken; the loop stops once
                // mNix is set, and mNix stays null if no match has children.
                mNix = child.transform.GetChild(0).gameObject;
            }
        }

        if (GetComponent<Animation> () != null && 
			mNix != null && mNix.GetComponent<Animation>() != null)
		{
			GetComponent<Animation> ().Play ("cast001_intro", PlayMode.StopAll);

			mNix.GetComponent<Animation> ().Play ("cast001_intro", PlayMode.StopAll);
			mNix.GetComponent<Animation> ().PlayQueued ("cast001_loop");
			
			// For example, at Time.time 10 with a 2-second intro, mStartTime is 12, the moment the
			// queued loop begins; the loop sound is queued for that same time.
			mStartTime = Time.time + GetAnimationLength(mNix, "cast001_intro");

			InitializeSound ();
			PlaySound ("nix_in_game_intro");
			EnqueueSound ("nix_in_game_loop", true, mStartTime);
		}
        else
        {
            Debug.LogError("GameNixController: StartAnimation: Nix game object or animation not found");
        }
    }

    void Start()
    {
        // OnDestroy removes this same handler.
        NotificationService<bool>.AddListener("RemoveNix", NixRemovalHandler);
    }
	
    void Update()
    {
        PlayEnqueuedSound();

        // With actionDelay 3 and mStartTime 12, this passes after time 15 and is retried every
        // frame until IsGameNixAllowed returns true.
        if (mStartTime > 0 && Time.time > (mStartTime + mActionDelay))
        {
            // Can we start the game yet?
            if (NixManager.Instance.IsGameNixAllowed())
            {
                // Zeroing mStartTime keeps this branch from firing again.
                mStartTime = 0;

                GetComponent<Animation> ().CrossFade ("cast001_outro");
				mNix.GetComponent<Animation>().CrossFade("cast001_outro");

                PlaySound ("nix_in_game_outro");

                float outroTime = GetAnimationLength(mNix, "cast001_outro");

                mActivated = true;
                // The action fires halfway through the outro: a 4-second outro starting at 20 runs
                // the handler after 22 and removal after 24.
                mActionTime = Time.time + 0.5f * outroTime;
                mRemoveTime = Time.time + outroTime;
            }
        }
        else if (mActionTime > 0 && Time.time > mActionTime)
        {
            mActionTime = 0;

            if (mNixActionHandler != null)
            {
                mNixActionHandler();
            }
        }
        else if (mRemoveTime > 0 && Time.time > mRemoveTime)
        {
            mRemoveTime = 0;

            if (mMainCamera != null)
            {
                // Turns the ScreenNix layer bit back on in the camera's culling mask before
                // teardown.
                mMainCamera.cullingMask |= (1 << RaycastLayer.ScreenNix);
            }

            // Destroying the parent also takes this component with it; the downloaded asset named
            // by currentNix is unloaded afterwards.
            Destroy(transform.parent.gameObject);
            DownloadManager.Instance.Unload(mCurrentNix, true, true);

            if (mRenderWidget != null)
            {
                mRenderWidget.DestroySelf();
                mRenderWidget = null;
            }
        }
    }
	
    void OnDestroy()
    {
        NotificationService<bool>.RemoveListener("RemoveNix", NixRemovalHandler);

        if (mRenderWidget != null)
        {
            mRenderWidget.DestroySelf();
            mRenderWidget = null;
        }
    }

    void NixRemovalHandler(bool param)
    {
        bool removingForPlacement = param;

        // When param is false, LDCollectItem and LDDelay are stripped from the first child
        // LDSimpleTrigger before OnMouseDown forces that trigger to start.
        if (mNix != null && !removingForPlacement)
        {
            // Remove the collect item and delay scripts from the trigger
            LDSimpleTrigger collectItemTrigger = gameObject.GetComponentInChildren<LDSimpleTrigger>() ;
            if (collectItemTrigger != null)
            {
                collectItemTrigger.RemoveScripts(typeof(LDCollectItem));
                collectItemTrigger.RemoveScripts(typeof(LDDelay));
            }
        }

        // Follows the same path as a click, so it does nothing once the outro has started or
        // removal is already scheduled.
        OnMouseDown();
    }

    public void OnMouseDown()
    {
        if (!mActivated && !mRemoved)
        {
            mRemoved = true;

            if (GetComponent<Animation>() != null &&
				mNix != null && mNix.GetComponent<Animation>() != null)
			{
				GetComponent<Animation>().Stop();
				mNix.GetComponent<Animation>().Stop();
			}

			LDSimpleTrigger collectItemTrigger = gameObject.GetComponentInChildren<LDSimpleTrigger>() ;
			if (collectItemTrigger != null)
			{
				collectItemTrigger.ForceStartScript(false);
			}

            ClearSoundQueue();

            // Zeroing mStartTime means the outro and the action handler never run; only removal
            // fires, one second after an outro's length, e.g. after 15 when clicked at 10 with a
            // 4-second outro.
            mStartTime = 0;
            mRemoveTime = Time.time + GetAnimationLength(mNix, "cast001_outro") + 1.0f;
        }
    }
}
