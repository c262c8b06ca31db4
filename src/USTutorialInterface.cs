/*
 * Keeps the most recently initialised tutorial interface script in a static instance and hides its
 * owner widget on init when the static autoDisplay flag is set. On destroy, the flag is reset, the
 * instance is cleared only if it still points at this script, and the player controller is allowed
 * to move again.
 */
using UnityEngine;
public class USTutorialInterface : UIScript
{
    private static USTutorialInterface mInstance = null;
	
	public static USTutorialInterface Instance
	{
		get
		{
			return mInstance;
		}
	}

    private static bool mAutoDisplay = false;
    public static bool autoDisplay
    {
        get { return mAutoDisplay; }
        set { mAutoDisplay = value; }
    }

    public USTutorialInterface()
    {
        
    }
    public override void OnInit()
    {
        mInstance = this;
        if (mAutoDisplay)
        {
            owner.visible = false;
        }
    }

    public override void OnDestroy()
    {
        mAutoDisplay = false;
        // The check stops the destruction of an older script from clearing a newer instance.
        if (mInstance == this)
        {
            mInstance = null;
        }

        if (PlayerController.Instance != null)
            PlayerController.Instance.readyToMove = true;
    }
}
