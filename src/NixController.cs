/*
 * Runs a timed ambient nix through spawn-in, an intro, a repeating loop, an outro, spawn-out and
 * self-destruction, each phase scheduled by a Time.time stamp that Update checks. Clip names are
 * built from type; for example, type "x" uses "x_Intro", "x_Loop" and "x_Outro". AddAnimations
 * copies extra clips onto this object's Animation. Optional effect prefabs are instantiated under
 * a shared "_Nix_Parent" object, and the nix is reparented to their "NPC" child. After duration
 * seconds from Awake, or earlier when the player touches or clicks it within maxDistance, it plays
 * an outro or a random reaction and winds down.
 */
using UnityEngine;
using System;
using System.Collections .Generic;

public class NixController : BaseNixController
{
    /// <summary>
    /// Seconds after mSpawnTime before the nix leaves on its own.
    /// </summary>
    private int mDuration;
    private float mMaxDistance;

    private float mSpawnTime;
    private float mLoopTime;
    /// <summary>
    /// mLoopTime, mStopTime and mRemoveTime are Time.time stamps where zero means not scheduled; a
    /// non-zero mStopTime marks the nix as leaving, so the duration check and later touches are
    /// ignored.
    /// </summary>
    private float mStopTime;
    private float mRemoveTime;
    private string mType = string.Empty;
    /// <summary>
    /// Set only when RemoveNix starts LDRotatePlayer, so that spawn-out can end that script.
    /// </summary>
    private bool mRotateScriptStarted;

    private GameObject mSpawnInAnim;
    private GameObject mLoopAnim;
    private GameObject mSpawnOutAnim;
    private GameObject mSpawnInEffect;
    private GameObject mLoopEffect;
    private GameObject mSpawnOutEffect;

    /// <summary>
    /// Indexes line up with mReactionSounds, so one random index picks both a clip and its sound.
    /// </summary>
    private string[] mReactions = new string[] { "reactSurprised001", "reactSurprised002", "reactTemperTantrum001" };
    private string[] mReactionSounds = new string[] { "surprised_1", "surprised_2", "temper_tantrum" };

    public int duration
    {
        get { return mDuration; }
        set { mDuration = value; }
    }

    public float maxDistance
    {
        get { return mMaxDistance; }
        set { mMaxDistance = value; }
    }

    public string type
    {
        get { return mType; }
        set { mType = value; }
    }

    public GameObject spawnInAnim
    {
        get { return mSpawnInAnim; }
        set { mSpawnInAnim = value; }
    }

    public GameObject loopAnim
    {
        get { return mLoopAnim; }
        set { mLoopAnim = value; }
    }

    public GameObject spawnOutAnim
    {
        get { return mSpawnOutAnim; }
        set { mSpawnOutAnim = value; }
    }

    /// <summary>
    /// Static, so every NixController shares one parent object, found by name or created once and
    /// then cached.
    /// </summary>
    private static GameObject mNixParent = null;

    public void AddAnimations(GameObject animations)
    {
        if (animations.GetComponent<Animation>() != null)
        {
            // Iterating an Animation yields its AnimationStates; each clip is added under the same
            // name so later Play calls by name find it.
            foreach (AnimationState state in animations.GetComponent<Animation>())
            {
                GetComponent<Animation>().AddClip(state.clip, state.name);
            }
        }
    }

    public void StartAnimations()
    {
        gameObject.GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;

        // Start the light effects
        if (mSpawnInAnim != null)
        {
            mSpawnInEffect = GameObject.Instantiate(mSpawnInAnim, transform.position, Quaternion.identity);
            mSpawnInEffect.transform.parent = GetNixParent().transform;
            // Attaches the nix under the effect's "NPC" child, so it moves with the spawn-in
            // effect.
            ReparentNix(mSpawnInEffect);
        }

        gameObject.GetComponent<Animation>().Play("ninjaSpawn_In", PlayMode.StopAll);
        gameObject.GetComponent<Animation>().PlayQueued(mType + "_Intro");
        // The loop starts after both clips: at time 10, with a 1-second spawn-in and a 2-second
        // intro, mLoopTime is 13.
        mLoopTime = Time.time + GetAnimationLength(gameObject, "ninjaSpawn_In") + GetAnimationLength(gameObject, mType + "_Intro");

        InitializeSound();
        PlaySound("spawn_in");

        float inTime = Time.time + GetAnimationLength(gameObject, "ninjaSpawn_In");
        // The intro sound waits for spawn-in to finish; Update plays queued sounds through
        // PlayEnqueuedSound.
        EnqueueSound(mType + "_intro", false, inTime);
    }

    private void StopAnimations()
    {
        mStopTime = Time.time + GetAnimationLength(gameObject, mType + "_Outro");
        gameObject.GetComponent<Animation>().CrossFade(mType + "_Outro");

        PlaySound(mType + "_outro");
    }

    private GameObject GetNixParent()
    {
        if (mNixParent == null)
        {
            mNixParent = GameObject.Find("_Nix_Parent");
            if (mNixParent == null)
            {
                mNixParent = new GameObject("_Nix_Parent");
            }
        }
        return mNixParent;
    }

    /// <summary>
    /// Makes this nix a child of the first direct child of spawner named "NPC"; if there is none,
    /// the parent stays unchanged.
    /// </summary>
    private void ReparentNix(GameObject spawner)
    {
        bool found = false;
        for (int i = 0; i < spawner.transform.childCount && !found; ++i)
        {
            Transform child = spawner.transform.GetChild(i);
            if (child.name == "NPC")
            {
                this.transform.parent = child;
                found = true;
            }
        }
    }

    void Awake()
    {
        mSpawnTime = Time.time;
    }
	
    void Update()
    {
        PlayEnqueuedSound();
			
        // Each time the loop period ends, the loop clip restarts and mLoopTime moves forward by
        // one loop length, so this repeats until mLoopTime is zeroed.
        if (mLoopTime != 0 && Time.time > mLoopTime)
        {
            // Destroy the previous loop effect
            if (mLoopEffect != null)
            {
                // The nix is detached first because it is a child of the effect and would be
                // destroyed along with it.
                transform.parent = null;
                Destroy(mLoopEffect);
            }

            gameObject.GetComponent<Animation>().Play(mType + "_Loop", PlayMode.StopAll);

            // Instantiate the animation
            if (mLoopAnim != null)
            {
                mLoopEffect = GameObject.Instantiate(mLoopAnim, transform.position, Quaternion.identity);
                mLoopEffect.transform.parent = GetNixParent().transform;
                // Assumes the loop prefab has a child; that child takes the nix's rotation and the
                // nix moves under its "NPC" child.
                GameObject loopChild = mLoopEffect.transform.GetChild(0).gameObject;
                loopChild.transform.rotation = this.transform.rotation;
                ReparentNix(loopChild);
            }

            mLoopTime = Time.time + GetAnimationLength(gameObject, mType + "_Loop");

            PlaySound(mType + "_loop");
        }

        // Mute?
        GetComponent<AudioSource>().mute = NixManager.Instance.muted;

        // With duration 30 and a spawn at 5, this fires after 35; the mStopTime check makes it run
        // once and skips it if a reaction has already set mStopTime.
        if (mStopTime == 0 && Time.time > (mSpawnTime + mDuration))
        {
            mLoopTime = 0;
            if (mLoopEffect != null)
            {
                transform.parent = null;
                Destroy(mLoopEffect);
            }

            StopAnimations();
        }
        else if (mRemoveTime == 0 && mStopTime > 0 && Time.time > mStopTime)
        {
            // Removal waits for the spawn-out length plus 3 more seconds; a non-zero mRemoveTime
            // stops this branch from repeating.
            mRemoveTime = Time.time + GetAnimationLength(gameObject, "ninjaSpawn_Out") + 3;
            gameObject.GetComponent<Animation>().Play("ninjaSpawn_Out", PlayMode.StopAll);

            PlaySound ("spawn_out");

            // Instantiate the animation
            if (mSpawnOutAnim != null)
            {
                mSpawnOutEffect = GameObject.Instantiate(mSpawnOutAnim, transform.position, Quaternion.identity);
                mSpawnOutEffect.transform.parent = GetNixParent().transform;
                ReparentNix(mSpawnOutEffect);
            }

            if (mRotateScriptStarted)
            {
                LDRotatePlayer rotateScript = gameObject.GetComponent<LDRotatePlayer>();
                if (rotateScript != null)
                {
                    rotateScript.EndScript();
                }
            }
        }
        else if (mRemoveTime > 0 && Time.time > mRemoveTime)
        {
            Destroy(gameObject);
        }
    }
	
    void OnDestroy()
    {
        // Unregisters this object from its spawn point's attachedObjects list.
        mSpawnPoint.attachedObjects.Remove(gameObject);

        // The loop effect is handled where the loop ends; only the spawn-in and spawn-out effects
        // are cleaned up here.
        if (mSpawnInEffect != null)
        {
            Destroy(mSpawnInEffect);
        }

        if (mSpawnOutEffect != null)
        {
            Destroy(mSpawnOutEffect);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (PlayerController.Instance != null &&
            collider.gameObject == PlayerController.Instance.gameObject)
        {
            // Both touch and click pass false, so these paths never animate the player.
            RemoveNix(false);
        }
    }

    void OnMouseDown()
    {
        RemoveNix(false);
    }

    private void RemoveNix(bool animatePlayer)
    {
        // Acts only when no stop is pending, the player is enabled and within maxDistance; with
        // maxDistance 5, a player 6 units away does nothing.
        if (mStopTime == 0 &&
            NixManager.Instance.IsPlayerEnabled() &&
            Vector3.Distance(gameObject.transform.position, PlayerController.Instance.gameObject.transform.position) <= mMaxDistance)
        {
            int randomReaction = UnityEngine.Random.Range(0, mReactions.Length);
            string animation = mReactions[randomReaction];
            // The reaction replaces the outro: mStopTime marks the reaction's end, so Update goes
            // straight to spawn-out without calling StopAnimations.
            mStopTime = Time.time + GetAnimationLength(gameObject, animation);
            gameObject.GetComponent<Animation>().CrossFade(animation);

            // Stops loop rescheduling and drops queued sounds so the loop does not restart over
            // the reaction.
            mLoopTime = 0;
            if (mLoopEffect != null)
            {
                transform.parent = null;
                Destroy(mLoopEffect);
            }

            ClearSoundQueue();
            PlaySound(mReactionSounds[randomReaction]);

            if (animatePlayer)
            {
				// Don't do this if he's learning something
				if ((TaskController.Instance.currentPlayerTask == null || TaskController.Instance.currentPlayerTask.ObjectAttached == null) 
                    && ActionItemManager.Instance.GetActionPlayerItem() == null)
                {
					// Only do the reaction if he's not stuck playing some animation
					PlayerController.Instance.gameObject.SendMessage("OnAnimation", "shooAway", SendMessageOptions.DontRequireReceiver);
				}

                LDRotatePlayer rotateScript = gameObject.GetComponent<LDRotatePlayer>();
                if (rotateScript != null)
                {
                    rotateScript.StartScript();
                    mRotateScriptStarted = true;
                }
                else
                {
                    Debug.LogWarning("NixController: OnMouseDown: Script LDRotatePlayer is missing");
                }
            }
        }
    }
}
