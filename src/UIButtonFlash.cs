/*
 * Blinks a child picture named "Recent Blink Tab" over a tab button. While flashing, OnUpdate
 * toggles the picture's visibility every duration seconds for MaxFlashTime toggles and then leaves
 * it shown. OnFill appends the picture after the button, so it lands on top.
 */
using UnityEngine;   
internal class UIButtonFlash : UIButtonTab
{
    private int MaxFlashTime = 4; // two sec
    private float eclipsedTime;
    private float duration;
    private bool mIsFlashOn;
    private UISubPicture flashButton;

    public UIButtonFlash()
    {
        mIsFlashOn = false;

        duration = 0.5f;
        eclipsedTime = 0f;
    }

    public bool isFlashOn
    {
        get
        {
            return mIsFlashOn;
        }
        set
        {
            mIsFlashOn = value;
            // Turning flashing on or off hides the overlay and restarts the toggle count.
            if (flashButton != null)
                flashButton.visible = false;
            MaxFlashTime = 4;
        }
    }

	protected override void OnInitWithChildren()
    {
		flashButton = FindWidget("Recent Blink Tab") as UISubPicture;
		if(flashButton != null)
		{
			flashButton.visible = false;
		}
    }	

    public override bool OnUpdate(bool dimensionsChanged)
    {
        if (mIsFlashOn && flashButton != null)
        {
            eclipsedTime += Time.deltaTime;
            if (eclipsedTime >= duration)
            {
                eclipsedTime = 0;
                // With 4 toggles at 0.5 s, starting hidden: shown, hidden, shown, then hidden by 2
                // s, and shown for good at 2.5 s.
                if (MaxFlashTime > 0)
                {
                    flashButton.visible = !flashButton.visible;
                    MaxFlashTime--;
                }
                else
                {
                    flashButton.visible = true;
                }
            }
        }
        return base.OnUpdate(dimensionsChanged);
    }

    public override void OnFill(int currentLayer, Texture tex, System.Collections.Generic.List<UIQueue.Vertex> verts)
    {
        base.OnFill(currentLayer, tex, verts);
        if (flashButton != null)
            flashButton.OnFill(currentLayer, tex, verts);
    }
}
