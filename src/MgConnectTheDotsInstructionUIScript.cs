/*
 * Shows the owner UI element when StartRunning is called and hides it once showTimeDuration
 * seconds have passed, counted down in OnUpdate by the frame time. StopRunning hides it at once.
 */
using UnityEngine;

public class MgConnectTheDotsInstructionUIScript : UIScript
{
    #region Variables
    private float mShowTime = 0;
    private bool mStartRunning = false;
	private float mShowTimeDuration = 4;
    #endregion //Variables


    #region Properties
    public bool startRunning
    {
        get { return mStartRunning; }
    }

	public float showTimeDuration
	{
		get { return mShowTimeDuration; }
		set { mShowTimeDuration = value; }
	}
    #endregion //Properties


    #region Methods
    public override void OnInit()
    {
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        if (mStartRunning)
        {
            if (mShowTime > 0)
            {
                mShowTime -= Time.deltaTime ;
            }
            else
            {
                StopRunning();
            }
        }
    }

    public override void OnDestroy()
    {
    }

    public void StartRunning()
    {
        mStartRunning = true;
        SetVisible(mStartRunning);

		// The countdown is copied here, so changing showTimeDuration affects only the next
		// StartRunning.
		mShowTime = mShowTimeDuration ; 
	}

    public void StopRunning()
    {
        mStartRunning = false;
        SetVisible(mStartRunning);
    }

    public void SetVisible(bool v)
    {
        // Without an owner the visibility change is skipped, but the running state still changes.
        if (owner != null)
        {
            owner.visible = v;
        }
    }
    #endregion //Methods
}
