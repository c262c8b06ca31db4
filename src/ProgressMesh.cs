/*
 * Animates a meter bar by stretching a widget's width from a start fraction to an end fraction,
 * advancing once per physics step in FixedUpdate. SetSpinCallback supplies the widgets and both
 * delegates, and Run starts the animation. Each step interpolates the fraction and resizes the
 * bar. When the fraction passes 1, the level-up delegate fires once and the range is moved down by
 * one, so the bar refills from zero. The spin-completed delegate is invoked without a null check,
 * so SetSpinCallback must have set it before the animation ends.
 */
using UnityEngine;

public class ProgressMesh : MonoBehaviour
{
    private MeshFilter meshFilter;
    private Mesh mesh;
    /// <summary>
    /// Set during each step when the interpolated fraction passes 1; Renderer reads it to wrap the
    /// range.
    /// </summary>
    private bool maxReached = false;
    private UISubPicture mMeterBar;
    private USResizableOwner mResizeOwner;

    private CallbackDelegate mLevelUp;
    private CallbackDelegate mSpinCompleted;

    public float progressSpeed = 0.5f;
    private float initialAngle;
    private float finalAngle;

    private float currentTime;
    public float totalTime;
    private bool running = false;

    public ProgressMesh()
    {
    }

    public void Run(float pInitialPercentage, float pFinalPercentage)
    {
        initialAngle = pInitialPercentage;
        finalAngle = pFinalPercentage;
        // Duration is the range divided by the speed: 0.2 to 1.4 at speed 0.5 gives 1.2 / 0.5 =
        // 2.4 seconds.
        totalTime = (finalAngle - initialAngle) / progressSpeed;
        if (totalTime == 0)
        {
            // A zero range would make currentTime / totalTime divide by zero in FixedUpdate, so
            // the animation instead lasts a single short step.
            totalTime = 0.01f;
        }
        currentTime = 0;
        running = true;
    }

    public void FixedUpdate()
    {
        if (!running) return;

        currentTime += Time.fixedDeltaTime;

        // Clamp01 holds the time ratio in 0..1, so the fraction never overshoots finalAngle even
        // on the step that passes totalTime.
        float curAngle = Mathf.Lerp(initialAngle, finalAngle, Mathf.Clamp01(currentTime / totalTime)) ;
        if ((curAngle) > 1f)
        {
            maxReached = true;
        }
        else {
            maxReached = false;
        }
        

        Renderer(curAngle);

        if (currentTime > totalTime)
        {
            running = false;
        }

        if (maxReached)
        {
            maxReached = false;
            // Level-up fires at most once per SetSpinCallback, because the delegate is cleared
            // after it is called.
            if (mLevelUp != null)
            {
                mLevelUp();
            }
            mLevelUp = null;
        }

        if (currentTime >= totalTime)
        {
            mSpinCompleted();
        }
    }

    void Renderer(float pAngle)
    {
        // On wrap, the range becomes 0 to finalAngle - 1 and the bar is drawn empty for this step:
        // for example 0.2..1.4 becomes 0..0.4.
        if (maxReached)
        {
            initialAngle = 0;
            finalAngle = finalAngle - 1;
            pAngle = initialAngle;
        }

        float tmpAngle = pAngle;

        if ((mResizeOwner != null) && (mResizeOwner.GetParentResizable() != null))
        {
            Rect? originalRect = mResizeOwner.GetParentResizable().GetScript<USResizableOwner>().GetOriginalRect(mMeterBar.parent.name);

            if (originalRect != null)
            {
                // Width is the bar's original width times the fraction: an original width of 200
                // at 0.25 gives 50, and the height is kept.
                mResizeOwner.ChangeWidgetRect(originalRect.Value.width * tmpAngle, originalRect.Value.height);
            }
        }
    }

    public void SetSpinCallback(CallbackDelegate levelUP, CallbackDelegate spinComplete, UISubPicture meterBar, USResizableOwner resizeOwner)
    {
        mLevelUp = levelUP;
        mSpinCompleted = spinComplete;
        mMeterBar = meterBar;
        mResizeOwner = resizeOwner;
    }
}
