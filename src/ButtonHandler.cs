/*
 * Drives a four-state sprite button by turning the Renderer on exactly one of its normal,
 * highlighted, pressed or disabled child objects. SetState must run first, because it stores the
 * four objects and the flags that every mouse handler reads. Unity's mouse callbacks then move the
 * button between normal, highlighted and pressed while it is visible and enabled. A release plays
 * the "Default:onMouseClick" mapped sound. Any tooltip text is shown while hovering and hidden on
 * exit, press or release.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour {
    private GameObject normalState;
    private GameObject highlightedState;
    private GameObject pressedState;
    private GameObject disabledState;

    private bool isDisabled;
    private bool isVisible;

    public string tooltip;
    private GameObjectTooltip mGameObjectTooltip = new GameObjectTooltip();
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Stores the states and flags, then shows the single matching face. Pressed and highlighted
    /// are always hidden here. An invisible button hides all four faces; otherwise disabled shows
    /// the disabled face and enabled shows the normal one. All four objects must be non-null and
    /// carry a Renderer.
    /// </summary>
    public void SetState(GameObject ns, GameObject hgs, GameObject ps, GameObject ds, bool disabled, bool visible)
    {
        normalState = ns;
        highlightedState = hgs;
        pressedState = ps;
        disabledState = ds;
        isDisabled = disabled;
        isVisible = visible;

        pressedState.GetComponent<Renderer>().enabled = false;
        highlightedState.GetComponent<Renderer>().enabled = false;
        if (!visible)
        {
            normalState.GetComponent<Renderer>().enabled = false;
            disabledState.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            if (disabled)
            {
                disabledState.GetComponent<Renderer>().enabled = true;
                normalState.GetComponent<Renderer>().enabled = false;
            }
            else
            {
                disabledState.GetComponent<Renderer>().enabled = false;
                normalState.GetComponent<Renderer>().enabled = true;
            }
        }
    }

    void OnMouseOver()
    {
        // Unity calls this every frame while the cursor is over the collider. The checks keep the
        // swap to normal-to-highlighted from repeating, and stop it from overriding a pressed
        // face.
        if (isVisible && !isDisabled)
        {
            if (!highlightedState.GetComponent<Renderer>().enabled && !pressedState.GetComponent<Renderer>().enabled)
            {
                // Highlighting is skipped while the parent's Animation plays, so hover does not
                // fight an animated transition. The object must have a parent transform.
                if (transform.parent.GetComponent<Animation>() == null || !transform.parent.GetComponent<Animation>().isPlaying)
                {
                    normalState.GetComponent<Renderer>().enabled = false;
                    highlightedState.GetComponent<Renderer>().enabled = true;
                }
            }
        }
        // This runs each frame while hovering, even when the button is disabled or invisible.
        if (!string.IsNullOrEmpty(tooltip))
        {
            mGameObjectTooltip.ProcessTooltip(tooltip);
        }
    }

    void OnMouseExit()
    {
        if (isVisible && !isDisabled)
        {
            // This is the same animation guard as in hover, so exit does not restore the normal
            // face mid-animation.
            if (transform.parent.GetComponent<Animation>() == null || !transform.parent.GetComponent<Animation>().isPlaying)
            {
                normalState.GetComponent<Renderer>().enabled = true;
                highlightedState.GetComponent<Renderer>().enabled = false;
            }
        }
        mGameObjectTooltip.HideTooltip();
    }

    void OnMouseDown()
    {
        if (isVisible && !isDisabled)
        {
            if (!pressedState.GetComponent<Renderer>().enabled)
            {
                pressedState.GetComponent<Renderer>().enabled = true;
                normalState.GetComponent<Renderer>().enabled = false;
                highlightedState.GetComponent<Renderer>().enabled = false;
            }
        }
        mGameObjectTooltip.HideTooltip();
    }

    void OnMouseUp()
    {
        if (isVisible && !isDisabled)
        {
            pressedState.GetComponent<Renderer>().enabled = false;
            normalState.GetComponent<Renderer>().enabled = true;
            highlightedState.GetComponent<Renderer>().enabled = false;
            // The "scheme:event" name is the same format USPlayOnEvent builds for its mapped
            // sounds.
            SoundManager.Instance.PlayMapped("Default:onMouseClick", SoundManager.VolumeSource.Sounds, null);
            
        }
        mGameObjectTooltip.HideTooltip();
    }
}
