/*
 * Plays a one-shot scale animation on a UIScaleAnimationPicture. OnInit builds a spline and
 * records the original rectangle, and setting StartAnimation restarts the clock. Each update
 * samples the spline's y component and scales the rectangle about its centre by that ratio. When
 * the elapsed time passes the spline's end, the animation stops and endCallback fires once.
 */
using UnityEngine;


internal class USScaleAnimationPicture : UIScript
{
    public delegate void Callback();

    protected UIScaleAnimationPicture mPicture;
    private float mStart;
    private SplineV mSplineV = new SplineV();
    public Callback endCallback;
    private bool mStarter;

    private Vector2 tl;

    private Vector2 br;

    private UIRegion region;

    public bool StartAnimation
    {
        get
        {
            return mStarter;
        }
        set
        {
            mStarter = value;

            mStart = Time.time;
        }
    }

    public USScaleAnimationPicture()
        : base()
    {
    }

    /// <summary>
    /// Each key is added at an offset from endTime as it stands at that call, so keys follow one
    /// another in insertion order.
    /// </summary>
    public override void OnInit()
    {
        mPicture = owner as UIScaleAnimationPicture;

        mPicture.visible = true;

        //Base Size 240 = 1, 80 = 0.333
        //Circle Size 650 = 2.71
        //Orbit Width 755 = 3.145
        //Orbit Height 280 = 1.167
        
        //Go back to normal
        mSplineV.AddKey(mSplineV.endTime, new Vector3(1f, 1f, 1f));

        //Orbit goes parallel
        mSplineV.AddKey(mSplineV.endTime + 1.5f, new Vector3(3.3f, 0.75f, 1f));


        //Circle appears
        mSplineV.AddKey(mSplineV.endTime + 0.5f, new Vector3(4.3f, 0.86f, 1f));

        //Scale down base
        mSplineV.AddKey(mSplineV.endTime + 0.3f, new Vector3(4.9f, 0.75f, 1f));

        region = mPicture.region;

        // Captured once, so each frame scales from the original rectangle instead of compounding.
        tl = new Vector2(region.left.mAbsolute, region.top.mAbsolute);
        br = new Vector2(region.right.mAbsolute, region.bottom.mAbsolute);
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);
        if (mStarter)
        {
            Vector3 currPos = mSplineV.Sample(Time.time - mStart, true);
            ScaleSubpicture(currPos.y);

            // The flag drops once elapsed time reaches the end, and the callback is cleared after
            // running so it fires once per start.
            mStarter = (Time.time < mStart + mSplineV.endTime);

            if (!mStarter && endCallback != null)
            {
                endCallback();
                endCallback = null;
            }
        }
    }

    /// <summary>
    /// Example: corners (0,0) and (100,50) with ratio 0.75 scale about centre (50,25) to corners
    /// (12.5,6.25) and (87.5,43.75).
    /// </summary>
    private void ScaleSubpicture(float ratio)
    {
        Vector2 actTl = tl;
        Vector2 actBr = br;

        Vector2 center = (actTl + actBr) * 0.5f;
        actTl -= center;
        actBr -= center;

        actTl *= ratio;
        actBr *= ratio;

        actTl += center;
        actBr += center;

        mPicture.region.SetRect(new Rect(actTl.x, actTl.y, actBr.x - actTl.x, actBr.y - actTl.y));
        mPicture.SetDirty();
    }
}
