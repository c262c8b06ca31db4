/*
 * Flips the active state of every descendant of a root GameObject, then flips the same objects
 * back, alternating on each call to ChangeStatus. The first call collects all descendants
 * recursively, sets each to the opposite of the root's current active state and records only the
 * ones it actually changed. The next call inverts the recorded objects again. mChanged and
 * mChangedChildrenDict carry this state between calls, so one instance tracks one pending change
 * at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugEnableChildrenTester
{
    public DebugEnableChildrenTester()
    {
    }

    #region BADCODE
    private GameObject mRoot;
    private bool mChanged;
    private Dictionary<int, GameObject> mChildrenDict;
    private Dictionary<int, GameObject> mChangedChildrenDict;

    public void ChangeStatus( GameObject root)
    {
        if ( root == null)
        {
           Debug.LogError("----> pass root is null!!");
            return;
        }

        // mRoot is replaced on every call, but the reverse branch works only from the recorded
        // dictionary and ignores the root passed in.
        this.mRoot = root;
        if ( !this.mChanged)
        {
            Debug.Log("---->excute change parent test!!!");
            bool newStatus = mRoot.active;
            mChildrenDict = new Dictionary<int, GameObject>();
            GetChildren(mRoot, ref mChildrenDict);
            Debug.Log(" childer count = " + mChildrenDict.Count);
            // Example: an active root makes its children inactive; children that were already
            // inactive are not recorded, so reversing leaves them off.
            ChangeChildrenActiveStatus(!newStatus, mChildrenDict, out this.mChangedChildrenDict);
            this.mChanged = true;
        }
        else
        {
            Debug.Log("---->reverse change parent test!!!");
            ReverseChangeBack( ref this.mChangedChildrenDict);
            this.mChanged = false;
        }
    }

    /// <summary>
    /// Component.name is the owning GameObject's name, so each component adds that name to the
    /// logged line.
    /// </summary>
    static string PrintComponents(string preString, Component[] components)
    {
        foreach (Component comp in components)
        {
            preString += comp.name;
            preString += "  ||  ";
        }

        Debug.Log(preString);
        return preString;
    }

    /// <summary>
    /// Depth-first walk over all descendants; each key is the child Transform's instance ID, not
    /// its GameObject's.
    /// </summary>
    void GetChildren(GameObject root, ref Dictionary<int, GameObject> children)
    {
        foreach (Transform child in root.transform)
        {
            children.Add(child.GetInstanceID(), child.gameObject);
            this.GetChildren(child.gameObject, ref children);
        }
    }

    static void ChangeChildrenActiveStatus(bool changeToActive, Dictionary<int, GameObject> sourceChildren, out Dictionary<int, GameObject> changedChildrenDict)
    {
        changedChildrenDict = new Dictionary<int, GameObject>();
        if (sourceChildren == null)
        {
            Debug.LogWarning("source is null");
            return;
        }

        foreach (KeyValuePair<int, GameObject> kp in sourceChildren)
        {
            int key = kp.Key;
            GameObject go = kp.Value;
            // Destroyed objects compare equal to null in Unity and are skipped, as are objects
            // already in the target state.
            if (go != null && go.active != changeToActive)
            {
                changedChildrenDict.Add(key, go);
                go.active = changeToActive;
            }
        }
    }

    static void ReverseChangeBack( ref Dictionary<int, GameObject> changedChildrenDict)
    {
        if ( changedChildrenDict == null )
        {
            Debug.LogWarning("changedChildrenDict is null");
            return;
        }
        // Iterates over a copy, because removing entries from a Dictionary while enumerating it
        // throws.
        Dictionary<int, GameObject> tempDict = new Dictionary<int, GameObject>(changedChildrenDict);
        foreach (KeyValuePair<int, GameObject> kp in tempDict)
        {
            int key = kp.Key;
            GameObject go = kp.Value;
            if (go != null)
            {
                // Inverts the current state rather than restoring a stored value; entries whose
                // object is null are left in the dictionary.
                go.active = !go.active;
                changedChildrenDict.Remove(key);
            }
        }
    }
    #endregion

}
