/*
 * Records colliders that enter this object's trigger, keeping each collider and its transform name
 * in two parallel lists that grow together and from which this class never removes entries. In
 * SyncPlayers mode, the parent object is looked up once in Awake, and only colliders under it are
 * added. If that parent was not found, nothing is recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderTracker : MonoBehaviour
{
    public List<Collider> triggeredColliders = new List<Collider>(); //list of all the colliders that have entered this trigger
    public List<string> triggerNames = new List<string>();            
    
    private GameObject mSyncParent;
    public TrackType trackType = TrackType.All;
    public enum TrackType
    {
        SyncPlayers, ///< track only collisions with other sync'd players
        All ///< track all collisions
    }

    void Awake()
    {
        // trackType is read only here, so switching to SyncPlayers after Awake leaves mSyncParent
        // null and the SyncPlayers branch adds nothing.
        if(trackType == TrackType.SyncPlayers)
        {
            mSyncParent = GameObject.Find( "_SYNC_Parent" );
        }
    }

    /// <summary>
    /// A collider is skipped if it is already tracked or if any tracked collider has the same
    /// transform name, so two distinct objects that share a name are counted once.
    /// </summary>
    void OnTriggerEnter( Collider collider )
    {
        /// only add the collider if its not already being tracked
        if(!triggeredColliders.Contains(collider) && 
              !triggerNames.Contains(collider.transform.name))
        {
            switch (trackType)
            {
                case TrackType.All:
                    triggeredColliders.Add(collider);
                    triggerNames.Add(collider.transform.name);
                    break;
                case TrackType.SyncPlayers:
                    Debug.LogError("NS-------------------->TrackType.SyncPlayers");
                    Debug.LogError("NS-------------------->hit collider " + collider.name);
                    if(mSyncParent != null && collider.transform.IsChildOf( mSyncParent.transform ) )
                    {
                        Debug.LogError("NS-------------------->adding collider " + collider.name);

                        triggeredColliders.Add(collider);
                        triggerNames.Add(collider.transform.name);
                    }
                    break;
                default:
                    Debugger.LogForLD("Collider Tracker Type is invalid");
                    break;
            }
            
            
            
        }
    }
}
