/*
 * Attaches a particle-effect prefab under a player's "BONCchest" transform. On first use for a
 * resolved path, it starts an asynchronous load; ParticleEffectsHandler caches the prefab and
 * calls AttachToPlayer again, which then finds the cache entry and instantiates it. When
 * synchronize is set, the player and path are remembered and an "AddParticles" or
 * "RemoveParticles" action is sent through SyncManager. NotifyIfNeeded resends the add for the
 * remembered player while the effect is still attached. CleanUp empties only the prefab cache and
 * leaves attached instances alone.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Synchronizes the particle effects on a player for one or more players.
/// </summary>
public class ItemDeliveryParticleEffects
{
    private const string cParticles = "Particles";
    private const string cAttachment = "BONCchest";   

    private GameObject mParticlesPlayer;
    private string mParticlesPath = string.Empty;
    /// <summary>
    /// Prefabs are keyed by the resolved game path and filled only by ParticleEffectsHandler.
    /// </summary>
    private Dictionary<string, GameObject> mParticlesDict = new Dictionary<string, GameObject>();
    /// <summary>
    /// Carries the caller's player and sync flag through the asynchronous load as its param object.
    /// </summary>
    private struct PlayerData
    {
        public GameObject player;
        public bool synchronize;
    }

    public static readonly ItemDeliveryParticleEffects Instance = new ItemDeliveryParticleEffects();

    // Constructor
    public ItemDeliveryParticleEffects()
    {
    }

    public void CleanUp()
    {
        mParticlesDict.Clear();
    }

    public void AttachToPlayer(string path, GameObject player, bool synchronize)
    {
        if (player != null)
        {
            Transform bonc = FindInChildren(player.transform, cAttachment);
            if (bonc != null)
            {
                // A player has at most one effect: nothing happens if a child named "Particles"
                // already hangs under the attachment point.
                if (bonc.FindChild(cParticles) == null)
                {
                    string gamePath = GameSettings.GetGamePath(path);
                    if (!mParticlesDict.ContainsKey(gamePath))
                    {
                        PlayerData data = new PlayerData();
                        data.player = player;
                        data.synchronize = synchronize;
                        // Requests for the same path made before the load completes each start
                        // their own load; each handler attaches for its own caller, and the first
                        // to finish caches the prefab.
                        DownloadManager.LoadAsset(gamePath, ParticleEffectsHandler, typeof(GameObject), data);
                    }    
                    else
                    {         
                        // load the item
                        GameObject prefab = null;                        
                        // The key was just checked, so prefab is found here.
                        mParticlesDict.TryGetValue(gamePath, out prefab);
                        GameObject instance = GameObject.Instantiate(prefab);
                        // RemoveFromPlayer and NotifyIfNeeded find the instance by this name.
                        instance.name = cParticles;
                        Transform[] transforms = instance.GetComponentsInChildren<Transform>();                        
                        foreach (Transform tr in transforms)
                        {
                            // The layer is set on every transform of the instance, not just its
                            // root.
                            tr.gameObject.layer = RaycastLayer.Avatar;
                        }        
                        // attach to the player
                        Transform effectTransform = instance.transform;
                        // The instance is parented first and then gets a zero local pose, so it
                        // sits exactly on the attachment point whatever the player's transform is.
                        effectTransform.parent = bonc;
                        effectTransform.localPosition = Vector3.zero;
                        effectTransform.localRotation = Quaternion.identity;
                        if (synchronize)
                        {
                            // Only synchronized attachments are remembered, so NotifyIfNeeded can
                            // repeat them later.
                            mParticlesPath = path;
                            mParticlesPlayer = player;
                            // notify the other clients about the change
                            SyncManager.Instance.SyncActionNotify(null, null, null, "AddParticles", path, null, null, true, false, null, null);
                        }
                    } 
                }
            }
        }
    }

    public void RemoveFromPlayer(GameObject player, bool synchronize)
    {
        Transform bonc = FindInChildren(player.transform, cAttachment);
        Transform particles = (bonc != null ? bonc.FindChild(cParticles) : null);
        // The remembered state is cleared and the removal is sent even when no effect is attached.
        if (synchronize)
        {
            mParticlesPath = string.Empty;
            mParticlesPlayer = null;
            // notify the other players about the change
            SyncManager.Instance.SyncActionNotify(null, null, null, "RemoveParticles", null, null, null, true, false, null, null);
        }
        if (particles != null)
        {
            GameObject.Destroy(particles.gameObject);
        }
    }

    public void NotifyIfNeeded()
    {
        // Nothing is sent unless a synchronized attachment was recorded and the instance still
        // exists under the player.
        if (mParticlesPath != string.Empty && mParticlesPlayer != null)
        {
            Transform bonc = FindInChildren(mParticlesPlayer.transform, cAttachment);
            Transform particles = (bonc != null ? bonc.FindChild(cParticles) : null);
            if (particles != null)
            {
                SyncManager.Instance.SyncActionNotify(null, null, null, "AddParticles", mParticlesPath, null, null, true, false, null, null);
            }
        }
    }

    private void ParticleEffectsHandler(string path, object obj, object param)
    {
        if (obj != null && obj is GameObject)
        {
            // When several loads of one path finish, only the first prefab is cached; each later
            // handler still attaches for its own caller.
            if (!mParticlesDict.ContainsKey(path))
            {
                mParticlesDict.Add(path, (GameObject)obj);
            }

            // param is the boxed PlayerData that AttachToPlayer passed to LoadAsset.
            PlayerData data = (PlayerData)param;
            this.AttachToPlayer(path, data.player, data.synchronize);
        }
    }

    /// <summary>
    /// Depth-first search in child order that returns the first transform with that name at any
    /// depth, or null when no descendant matches.
    /// </summary>
    private Transform FindInChildren(Transform parent, string name)
    {
        for (int i = 0; i < parent.GetChildCount(); i++)
        {
            Transform child = parent.GetChild(i);
            if (child != null && child.name == name)
            {
                return child;
            }
            child = FindInChildren(child, name);
            if (child != null)
            {
                return child;
            }
        }
        return null;
    }
}
