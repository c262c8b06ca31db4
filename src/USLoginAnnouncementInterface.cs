/*
 * Keeps a static pointer to the most recently initialised announcement script and a static
 * first-time flag shared by every instance. The first init hides the owner and clears the flag, so
 * later inits leave visibility alone unless firstTime is set back to true. OnClose closes through
 * a simulated left click on the "Red Button" child.
 */
using UnityEngine;

public class USLoginAnnouncementInterface : UIScript
{
    private static USLoginAnnouncementInterface mInstance;
    private static bool mFirstTime = true;

    public static USLoginAnnouncementInterface Instance
    {
        get { return mInstance; }
    }

    public static bool firstTime
    {
        get { return mFirstTime; }
        set { mFirstTime = value; }
    }

    public override void OnInit()
    {
        mInstance = this;
        if (mFirstTime == true)
        {
            owner.visible = false;
            mFirstTime = false;
        }
    }

    public void OnClose()
    {
        UIButton redButton = owner.FindWidget("Red Button") as UIButton;
        redButton.OnMouseClick( KeyCode.Mouse0, Vector2.zero);
    }

    public override void OnDestroy()
    {
        HUDManager.Instance.ToggleAnnouncementHUD( false );
        // The pointer is cleared only when it still refers to this script, so a newer instance
        // registered in the meantime is kept.
        if(mInstance == this)
            mInstance = null;
    }
}
