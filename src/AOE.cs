/*
 * Plays an area effect's animation with its sphere trigger turned on, and when the animation
 * stops, passes the colliders recorded by a ColliderTracker under the "Trigger" child to
 * OnTriggerAction. StartEffect starts both. Update detects the end of the animation, collects the
 * colliders and calls back unless isSyncPlayer is set, then empties the lists and turns the
 * collider off.
 */
using UnityEngine;
using System.Collections.Generic;

public class AOE : MonoBehaviour {
    public delegate void AOECallback(List<Collider> col);
    public AOECallback OnTriggerAction {get;set;}

    /// <summary>
    /// Holds mAnimation.isPlaying from the previous Update, so a change from true to false marks
    /// the end of the effect.
    /// </summary>
    public bool isPlaying = false;
    public float radius = 0.0f;
    public bool isSyncPlayer = false;

    private Animation mAnimation;
    private Transform mTrigger;
    private SphereCollider mSphereCollider;
    private List<Collider> mSyncPlayerColliders = new List<Collider>();

    // Use this for initialization
    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        mAnimation = this.gameObject.GetComponent<Animation>();
        mTrigger = transform.FindChild("Trigger");
        if (mTrigger != null)
        {
            mSphereCollider = mTrigger.GetComponentInChildren<SphereCollider>();
            if (mSphereCollider != null) {
                // radius keeps its Inspector value when there is no Trigger child or no sphere
                // collider under it.
                radius = mSphereCollider.radius;
            }
        }
    }

    public void StartEffect()
    {
        mAnimation.Play();
        mSphereCollider.enabled = true;   
    }

    // Update is called once per frame
    private void Update()
    {
        bool prev = isPlaying;
        isPlaying = mAnimation.isPlaying;
        // For example, playing on one frame and stopped on the next gives prev true and isPlaying
        // false, so this block runs once per effect.
        if (prev && !isPlaying)
        {
            GetEffectedPlayers();
            if (!isSyncPlayer)
            {
                // When a tracker was found, this is the tracker's own list, and ClearCollidersList
                // empties it right after this call, so a handler must copy it to keep the
                // colliders.
                OnTriggerAction(mSyncPlayerColliders);
            }
            ClearCollidersList();
        }
    }

    private void ClearCollidersList()
    {
        mSyncPlayerColliders.Clear();
        ColliderTracker tracker = mTrigger.GetComponentInChildren<ColliderTracker>();
        if (tracker != null) { 
            tracker.triggeredColliders.Clear();
            tracker.triggerNames.Clear();
        }
        mSphereCollider.enabled = false;
    }

    private void GetEffectedPlayers()
    {
        if (mTrigger != null)
        {
            ColliderTracker tracker = mTrigger.GetComponentInChildren<ColliderTracker>();
            if (tracker != null)
            {
                foreach (Collider col in tracker.triggeredColliders)
                {
                    if(col != null && col.transform != null)
                    Debug.LogError("The following colliders where triggered " + col.transform.name);
                }
            }

            if (tracker != null)
                mSyncPlayerColliders = tracker.triggeredColliders;
        }
    }
}
