/*
 * Handles buildings like LDDestroy, but StartScript works only once per instance, and destroyList
 * is ignored. It fades and destroys this object or its parent, then unloads the path set through
 * path, if any, via DownloadManager. Unmount is a separate entry that detaches players inside the
 * building. The local player goes through LDScriptManager.PlayerStandUp, and each synced player's
 * animation object is reparented back to that player's cached object.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
[AddComponentMenu("Scripts/LD/LD DestroyBuilding")]
public class LDDestroyBuilding : LDDestroy
{
    private string mPath = null;
    /// <summary>
    /// Set on the first StartScript; later calls return at once.
    /// </summary>
    private bool mStarted = false;

    public string path
    {
        get
        {
            return mPath;
        }
        set
        {
            mPath = value;
        }
    }

    public void Unmount()
    {
        UnmountPlayer();
        UnmountSyncPlayers();
    }

    public override void StartScript()
    {
        if (mStarted)
        {
            return;
        }

        mStarted = true;
        
        mShader = Shader.Find("Transparent/Diffuse");

        if (fadeTime <= 0)
        {
            if (destroyParent && transform.parent != null && transform.parent.gameObject != null)
            {
                UnityEngine.Object.Destroy(transform.parent.gameObject);
            }
            else
            {
                Debug.LogError("Destroy Directly " + gameObject.name);
                UnityEngine.Object.Destroy(gameObject);
            }
            if (!string.IsNullOrEmpty(mPath))
            {
                DownloadManager.Instance.Unload(mPath, true);
            }
        }
        else
        {
            mRenderers = GetComponentsInChildren<Renderer>();
            // Starts this class's own FadeObject, which hides the base version and adds the path
            // unload.
            mFade = StartCoroutine(FadeObject());
        }
    }

    IEnumerator FadeObject()
    {
        float timeLeft = fadeTime;

        while (timeLeft > 0.0f)
        {
            if (mRenderers != null)
            {
                foreach (Renderer rend in mRenderers)
                {
                    if (rend != null && rend.materials != null)
                    {
                        foreach (Material mat in rend.materials)
                        {
                            if (!mat.shader.Equals(mShader))
                            {
                                mat.shader = mShader;
                            }

                            Color color = mat.color;
                            color.a = Mathf.Lerp(1, 0, (fadeTime - timeLeft) / fadeTime);
                            mat.color = color;
                        }
                    }
                }
            }

            yield return 0;
            timeLeft -= Time.deltaTime;
        }

        CleanupMaterials();
        mFade = null;

        if (destroyParent && transform.parent != null && transform.parent.gameObject != null)
        {
            UnityEngine.Object.Destroy(transform.parent.gameObject);
        }
        else
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        // Unloads after Destroy is queued; Unity carries out the destroy at the end of the frame.
        if (!string.IsNullOrEmpty(mPath))
        {
            DownloadManager.Instance.Unload(mPath, true);
        }
    }

    void UnmountPlayer()
    {
        // Determine if player is within the parent of this destroybuilding script.
        if (PlayerController.Instance != null && PlayerController.Instance.transform.parent != null && PlayerController.Instance.transform != null)
        {
            // Walks up from the player's parent. It stops on this transform, or on this object's
            // parent when destroyParent is set, which means the player sits inside what will be
            // destroyed.
            bool stopNow = false;

            Transform parent = PlayerController.Instance.transform.parent;
            while(!stopNow && parent != null)
            {
                if (parent == transform)
                {
                    stopNow = true;
                }
                else if (destroyParent && transform.parent != null && parent == transform.parent)
                {
                    stopNow = true;
                }
                else
                {
                    parent = parent.parent;
                }
            }
            if (stopNow && LDScriptManager.Instance != null)
            {
                // Passes the player's direct parent, not the matching ancestor found above.
                LDScriptManager.Instance.PlayerStandUp(PlayerController.Instance.transform.parent.gameObject);
                
            }
        }
    }

    void UnmountSyncPlayers()
    {
        foreach(KeyValuePair<long, GameObject> kid in PlayerInstancesManager.Instance.playerCache)
        {
            // Looks for a descendant named by player id; for example, key 42 gives
            // playerAnimation42.
            Transform go = FindInChildren(gameObject.transform, "playerAnimation" + kid.Key);
            if (go != null)
            {
                // Moving it under the player's own object takes it out of the building's
                // hierarchy.
                go.parent = kid.Value.transform;
            }
        }
    }

    /// <summary>
    /// Searches depth-first: each child is compared, then its subtree is searched, before the next
    /// sibling. Returns the first match, or null.
    /// </summary>
    Transform FindInChildren(Transform parent, string name)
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
