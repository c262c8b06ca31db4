/*
 * Lets objects be switched off and back on by name, using a static list of remembered objects,
 * because GameObject.Find cannot see inactive objects. ActiveViewer either deactivates and
 * remembers an active object of that name, or reactivates every remembered object with that name,
 * children first, after setting change so its own OnEnable leaves it on. OnEnable remembers the
 * object. On the first enable it leaves alone objects that are in IntroObjectController's list or
 * sit under one; otherwise it turns off objects that are not active at start. OnDestroy forgets
 * the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivateController : MonoBehaviour {

	/// <summary>
	/// Set by ActiveViewer just before it reactivates this object. OnEnable clears it, and while it
	/// is set, OnEnable does not deactivate an object whose isActiveAtStart is false.
	/// </summary>
	public bool change = false;
    public bool isActiveAtStart = true;

    /// <summary>
    /// Only the first OnEnable checks the intro object list; later enables always go straight to
    /// the isActiveAtStart test.
    /// </summary>
    bool first = true;

    /// <summary>
    /// Static and shared by every instance. Because GameObject.Find only returns active objects,
    /// this list is how ActiveViewer finds objects it has switched off.
    /// </summary>
    static List<GameObject> mRememberedObejects = new List<GameObject>();

    void OnDestroy()
    {
        if (mRememberedObejects.Contains(gameObject))
        {
            mRememberedObejects.Remove(gameObject);
        }
    }

	public void ActiveViewer(string ObjectName)
	{
        GameObject obj = GameObject.Find(ObjectName);
        if (obj != null)
        {
            if (obj.active)
            {
                if (!mRememberedObejects.Contains(obj))
                {
                    mRememberedObejects.Add(obj);
                }
                obj.SetActiveRecursively(false);
            }
        }
        else
        {
            // Iterates a copy because activating an object runs its OnEnable, which may add to the
            // list during the loop.
            GameObject[] gos = mRememberedObejects.ToArray();
            foreach (GameObject go in gos)
            {
                if (go != null && go.name == ObjectName)
                {
                    if (go.GetComponent<ActivateController>() != null)
                    {
                        go.GetComponent<ActivateController>().change = true;
                    }
                    ActivateChildren(GetChildren(go));
                    go.active = true;
                    obj = go;
                }
            }
        }

        if (obj != null && obj.GetComponentInChildren<FaceCamera>() != null)
        {
            if (IntroArrow.Instance != null)
            {
                IntroArrow.Instance.RefreshLookAt();
            }
        }
	}

    List<Transform> GetChildren(GameObject g)
    {
        int numChildren = g.transform.GetChildCount();
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < numChildren; i++)
        {
            children.Add(g.transform.GetChild(i));
        }

        return children;
    }

    /// <summary>
    /// Works depth-first. A child with an ActivateController whose isActiveAtStart is false stays
    /// inactive, and so does its whole subtree; other children have their subtree activated before
    /// they are activated themselves.
    /// </summary>
    void ActivateChildren(List<Transform> trans)
    {
        foreach (Transform t in trans)
        {
            ActivateController c = t.gameObject.GetComponent<ActivateController>();
            if (c != null)
            {
                if (c.isActiveAtStart)
                {
                    ActivateChildren(GetChildren(t.gameObject));
                    t.gameObject.active = true;
                }
            }
            else
            {
                ActivateChildren(GetChildren(t.gameObject));
                t.gameObject.active = true;
            }

            // A camera with neither an AudioListener nor a PlayerAvatarCam gets a listener added;
            // a disabled camera that already has a listener gets that listener disabled.
            if (t.gameObject.GetComponent<Camera>() != null &&
                t.gameObject.GetComponent<AudioListener>() == null && !(t.gameObject.GetComponent<PlayerAvatarCam>() != null))
            {
                t.gameObject.AddComponent<AudioListener>();
            }
            else if (t.gameObject.GetComponent<Camera>() != null &&
                t.gameObject.GetComponent<AudioListener>() != null &&
                !t.gameObject.GetComponent<Camera>().enabled)
            {
                t.gameObject.GetComponent<AudioListener>().enabled = false;
            }
        }
    }

    void OnEnable()
    {
        if (!mRememberedObejects.Contains(gameObject))
        {
            mRememberedObejects.Add(gameObject);
        }

        if (first)
        {
            first = false;
            bool include = false;
            if (IntroObjectController.Instance != null)
            {
                foreach (string s in IntroObjectController.Instance.objects)
                {
                    if (name == s)
                    {
                        include = true;
                    }
                    else
                    {
                        // An ancestor anywhere up to the root whose name is in the list also
                        // counts as a match.
                        for (Transform t = gameObject.transform.parent; t != null; t = t.parent)
                        {
                            if (t.gameObject.name == s)
                            {
                                include = true;
                            }
                        }
                    }
                }
            }

            if (include)
            {
                return;
            }
        }

        // Example: with isActiveAtStart false and change false, the whole subtree is deactivated;
        // with change true, the flag is cleared and the object stays active.
        if (!change && !isActiveAtStart)
        {
            if (gameObject != null)
            {
                gameObject.SetActiveRecursively(false);
            }
        }
        else if(change)
        {
            change = false;
        }
    }
}
