/*
 * Base for the mouse-interaction states that Update polls: it holds pointer data, the object under
 * the mouse, the object being moved, and a callback that opens a radial menu of a given type.
 * Objects assigned to the two properties are normalised to their nearest ancestor named with
 * "OID=", so a press on a sub-mesh resolves to the whole placed object. The click and drag states
 * do nothing unless Active, and they clear Active after handling a press.
 */
using UnityEngine;

public class MouseState
{
    public delegate void CreateRadialTypeFunc(RadialMenuManager.RadialType type);
    
    public Vector2 position;
    public Vector2 delta;
    public KeyCode key;
    public float holdingTime = 0.0f;
    protected CreateRadialTypeFunc mCreateRadialType;
    public RadialMenuManager.MouseButtonState previousMouseState = RadialMenuManager.MouseButtonState.None;
    private GameObject mGameObjectUnderMouse = null;
    private GameObject mMovingObject = null;
    private bool mActive;
    //WA5#SEC06S03 Added code to track only one mouseclick so that we create one mover.
    public static bool mFirstClick = false;

    public GameObject gameObjectUnderMouse
    {
        get
        {
            return mGameObjectUnderMouse;
        }
        set
        {
            mGameObjectUnderMouse = GetParentObject(value);
        }
    }

    public GameObject movingObject
    {
        get
        {
            return mMovingObject;
        }
        set
        {
            mMovingObject = GetParentObject(value);
        }
    }

    /// <summary>
    /// Reads the live object under the global Mouse on each access, resolved the same way, for
    /// comparing with the stored one.
    /// </summary>
    public GameObject mouseClassGameObjectUnderMouse
    {
        get
        {
            return GetParentObject(Mouse.Instance.gameObjectUnderMouse);
        }
    }

    public bool Active
    {
        get
        {
            return mActive;
        }
        set
        {
            mActive = value;
        }
    }

    public MouseState(CreateRadialTypeFunc createRadialTypeFunc)
    {
        mCreateRadialType = createRadialTypeFunc;
    }

    /// <summary>
    /// Walks up from go itself to the first object whose name contains "OID="; if none qualifies,
    /// the original is returned, and null stays null. A child "Leg" under "Chair OID=42" resolves
    /// to the chair.
    /// </summary>
    private GameObject GetParentObject(GameObject go)
    {
        if (go == null)
        {
            return null;
        }

        GameObject origGo = go;

        while (!go.name.Contains("OID=") && go.transform.parent != null)
        {
            go = go.transform.parent.gameObject;
        }


        if (go.name.Contains("OID="))
        {
            return go;
        }
        else
        {
            return origGo;
        }
    }

    /// <summary>
    /// True if one of the five named radial layouts is a direct child of the UI root. The
    /// downloadLayout check sits inside the loop, so it counts only when the root has at least one
    /// child.
    /// </summary>
    protected bool RadialLayout()
    {

        foreach (UIWidget w in UIManager.Instance.root.children)
        {
            if (w.name == "Player_Radial")
            {
                return true;
            }
            if (w.name == "NPC_Radial")
            {
                return true;
            }
            if (w.name == "Maze_Radial")
            {
                return true;
            }
            if (w.name == "Object_Radial")
            {
                return true;
            }
            if (w.name == "P2P_Radial")
            {
                return true;
            }
            if (RadialMenuManager.Instance.downloadLayout)
            {
                return true;
            }
        }

        return false;
    }

    public virtual void Update()
    {

    }
}
