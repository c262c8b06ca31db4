/*
 * Drives a guide arrow that points from a source object, the player in ActivateDefault, toward the
 * nearest item of the current task. ActivateArrow hides the arrow and passes "StartArrow" with
 * activationTime to the timer. StartArrow enables the arrow and, for a positive activatedTime,
 * passes "EndArrow" in the same way. While the arrow is enabled, LateUpdate re-aims the looker
 * each frame, ChangeAlphaByDistance picks a target alpha, ChangeScrollerByDistance sets the scroll
 * speed, and FadeInOutForRenderer eases material alpha toward the target using alpha and
 * fadeStarted.
 */
using UnityEngine;
using System;

public class HintArrow : TaskItemIndicator
{
    public float rotationChangeTime = 0.5f;
    protected bool mVisible = true;
    protected bool mAllEnabled = true;
    /// <summary>
    /// Toggles every MonoBehaviour on this object and its children except TimerMessage ones. That
    /// sweep includes this component, so enabled = true afterwards keeps HintArrow itself running.
    /// The fade target resets to 0, and renderers follow through visible.
    /// </summary>
    public bool allEnabled
    {
        get { return mAllEnabled; }
        set
        {
            if (mAllEnabled == value)
                return;

            mAllEnabled = value;

            foreach (MonoBehaviour m in GetComponentsInChildren<MonoBehaviour>())
            {
                if (m is TimerMessage)
       				continue;
				
                m.enabled = mAllEnabled;
            }

            alpha = 0;
            enabled = true;
            visible = mAllEnabled;
        }
    }
    /// <summary>
    /// Switches child renderers only on a real change. Outside allEnabled nothing sets it false, so
    /// a faded-out arrow keeps its renderers on at zero alpha.
    /// </summary>
    public bool visible
    {
        get { return mVisible; }
        set
        {
            if (mVisible == value)
                return;

            mVisible = value;

            foreach (Renderer r in GetComponentsInChildren<Renderer>())
                r.enabled = mVisible;
        }
    }

    protected bool mFirstTime;

    protected Vector3? mRandomPos = new Vector3(0, 0, 0);
    protected float mMinDistance,
        mMediumDistance,
        mMaxDistance;
    public float alpha = 1.0f;
    protected LDUVScroller uvScroller = null;
    protected Renderer[] renderers = null;
    protected float fadeStarted = 0.0f;

    public bool initOnStart;
    public int activationTime;
    public int activatedTime;
    public GameObject lookTo;
    public Vector3? lookToPosition;
    public Vector3 lookOffset;

    public ArrowManager.ARROW_TYPE arrowType;
    /// <summary>
    /// Last target that a treasure offset was rolled for; null means none yet.
    /// </summary>
    protected Vector3? mCurrentTarget = null;

    /// <summary>
    /// mAllEnabled starts true, so setting it false here is a real change that disables child
    /// behaviours and hides renderers. Renderer.materials returns per-renderer instances, so
    /// zeroing alpha affects only this arrow.
    /// </summary>
    private void Awake()
    {
        allEnabled = false;
        OnInit();

        foreach (Renderer r in indicator.GetComponentsInChildren<Renderer>())
        {
            foreach (Material m in r.materials)
            {
                Color co = m.color;
                co.a = 0;
                m.color = co;
            }
        }

        looker.rotationLerpTime = rotationChangeTime;
        transform.localScale = transform.localScale * GeneralTaskConfiguration.Instance.mMultiplySize;

        SetPosition(lookTo,lookFrom,lookToPosition, lookOffset);

        if (initOnStart) ActivateArrow(activationTime, activatedTime);

        renderers = GetComponentsInChildren<Renderer>();

        uvScroller = GetComponentInChildren<LDUVScroller>();
        if (null != uvScroller)
        {
            uvScroller.isEnabled = true;
        }
    }

    /// <summary>
    /// Its name is the string that ActivateArrow passes to timer.Initialize. A non-positive
    /// activatedTime passes no EndArrow, so the arrow stays on.
    /// </summary>
    protected void StartArrow()
    {
        timer.Disable();
        allEnabled = true;

        if (activatedTime > 0) timer.Initialize("EndArrow", activatedTime);
    }

    protected void EndArrow()
    {
        timer.Disable();

        allEnabled = false;
    }
    
    public override void ActivateDefault()
    {
        Activate(GeneralTaskConfiguration.Instance.mActivationTime,
                 GeneralTaskConfiguration.Instance.mActivatedTime,
				 null,
				 null,
                 PlayerController.Instance.gameObject,
                 Vector3.up * 5f);
    }

    protected object[] paramObjects = new object[6];

    /// <summary>
    /// The distance thresholds stay 0 until the first Activate, so before then
    /// ChangeAlphaByDistance never counts a target as near.
    /// </summary>
    protected void Activate(int activationTime,
        int activatedTime,
        GameObject lookTo,
        Vector3? lookToPosition,
        GameObject lookFrom,
        Vector3? lookOffset)
    {
        mFirstTime = true;
        paramObjects[0] = lookTo;
        paramObjects[1] = lookFrom;
        paramObjects[2] = lookToPosition;
        paramObjects[3] = lookOffset;
        paramObjects[4] = activationTime;
        paramObjects[5] = activatedTime;

        initOnStart = false;
        SetPosition(paramObjects[0] as GameObject,
            paramObjects[1] as GameObject,
            paramObjects[2] as Vector3?,
            paramObjects[3] as Vector3?);

        ActivateArrow((int)paramObjects[4], (int)paramObjects[5]);


        mMinDistance = GeneralTaskConfiguration.Instance.mMinDistanceValue;
        mMediumDistance = GeneralTaskConfiguration.Instance.mMedDistanceValue;
        mMaxDistance = GeneralTaskConfiguration.Instance.mMaxDistanceValue;
    }

    public override void DeactivateDefault()
    {
        EndArrow();

		TaskGUI.Instance.ShowTaskHint( false );

        OnDestroy();
		
    }

    /// <summary>
    /// Each null argument keeps the stored value, so LateUpdate can change only the position. The
    /// fields are stored even when looker is missing.
    /// </summary>
    protected void SetPosition(GameObject pLookTo,
        GameObject pLookFrom,
        Vector3? pLookToPosition,
        Vector3? pLookOffset = null)
    {
        lookTo = pLookTo ?? lookTo;
        lookFrom = pLookFrom ?? lookFrom;
        lookOffset = pLookOffset.HasValue ? pLookOffset.Value : lookOffset;
        lookToPosition = pLookToPosition.HasValue ? pLookToPosition : lookToPosition;

        if (looker == null) return;
        looker.LookTo = lookTo;
        looker.LookFrom = lookFrom;
        looker.LookPosition = lookOffset;
        looker.LookToPosition = lookToPosition;
    }

    /// <summary>
    /// Positive times replace the stored ones, and other values keep them. Example: (3, 0) sets
    /// activationTime to 3 and passes StartArrow with 3 to the timer; (0, 5) stores activatedTime 5
    /// and returns with the arrow hidden.
    /// </summary>
    protected void ActivateArrow(int pActivationTime, int pActivatedTime)
    {
        allEnabled = false;

        activationTime = pActivationTime > 0 ? pActivationTime : activationTime;
        activatedTime = pActivatedTime > 0 ? pActivatedTime : activatedTime;

        if (pActivationTime == 0)
            return;
        if (timer == null)
            return;

        timer.Initialize("StartArrow", activationTime);
    }

    void LateUpdate()
    {
        if (!allEnabled)
            return;

        if (TaskController.Instance.currentPlayerTask == null)
            return;

        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        if (indicator != null && playerCamera != null)
        {
            indicator.transform.position = playerCamera.transform.position + playerCamera.transform.forward * 1.5f;
            indicator.transform.position = indicator.transform.position + playerCamera.transform.up * 0.43f;
        }
        

        // If the lookup leaves dist at float.MaxValue, ChangeAlphaByDistance treats that as no
        // target and fades out.
        float dist = float.MaxValue;
        Vector3? target = new Vector3(0, 0, 0);

        TaskController.Instance.currentPlayerTask.GetDistanceToNearestTaskItem(ref dist, ref target, false);

		if( arrowType == ArrowManager.ARROW_TYPE.TREASURE_ARROW )
		{
			Vector2 random;

			// Treasure arrows aim at a random XZ point within mMinDistance of the target, rolled
			// only when the target changes. Example: target (10,0,20), radius 4, roll (1.5,-2)
			// gives (11.5,0,18).
			if( mCurrentTarget == null || !mCurrentTarget.Value.Equals( target.Value ) )
			{			
				mCurrentTarget = target.Value;
				random = UnityEngine.Random.insideUnitCircle * mMinDistance;
				mRandomPos = new Vector3( target.Value.x + random.x, target.Value.y, target.Value.z + random.y );
			}
		}
		else
		{
			mRandomPos = target;
		}

        SetPosition(null, null, mRandomPos, null);

        ChangeAlphaByDistance(dist);
        ChangeScrollerByDistance(dist);
        FadeInOutForRenderer();
    }

    /// <summary>
    /// The alpha set here lasts only until the next LateUpdate recomputes it from distance, while
    /// the indicator's active state persists.
    /// </summary>
    public override void SetState(Arrow_State state)
    {
        if (!allEnabled)
            return;

        arrowState = state;

        switch (state)
        {
            case Arrow_State.HIDE:
                alpha = 0;
                indicator.SetActiveRecursively(false);
                break;
            case Arrow_State.SHOW:
                alpha = 1;
                indicator.SetActiveRecursively(true);
                break;
        }
    }

    /// <summary>
    /// Fades out when hidden, without a target, or nearer than mMinDistance. The task hint and
    /// fadeStarted change only on the first call after Activate or when alpha flips. Example with
    /// mMinDistance 4: dist 3 sets alpha 0 and shows the hint unless hide is set, and dist 10 sets
    /// alpha 1 and hides it.
    /// </summary>
    protected virtual void ChangeAlphaByDistance(float dist)
    {
		if (hide || dist < mMinDistance || Mathf.Approximately(dist, float.MaxValue))
		{
			if( dist < mMinDistance )
			{
	            if (mFirstTime || alpha != 0)
	            {
					if( hide == false )
					{
						TaskGUI.Instance.ShowTaskHint( true );
					}
				
					mFirstTime = false;
	            }				
			}		
			
			if (alpha != 0)
				fadeStarted = Time.time;

            alpha = 0;            
        }
        else
        {
			if(mFirstTime || alpha != 1)
			{
				TaskGUI.Instance.ShowTaskHint(false);
				mFirstTime = false;
			}			
			
            if (alpha != 1)
                fadeStarted = Time.time;

            alpha = 1f;
			visible = true;
        }
    }

    /// <summary>
    /// Speed is piecewise linear in distance and flat beyond mMaxDistance. Mathf.Lerp clamps its
    /// fraction, so distances below mMinDistance give the minimum speed. Example: min 4, medium 10
    /// and dist 7 give a fraction of 0.5.
    /// </summary>
    protected void ChangeScrollerByDistance(float dist)
    {
        float speed = 0;

        if (dist < mMediumDistance)
        {
            speed = Mathf.Lerp(GeneralTaskConfiguration.Instance.minDistanceUVSpeed, GeneralTaskConfiguration.Instance.medDistanceUVSpeed, (dist - mMinDistance) / (mMediumDistance - mMinDistance));
        }
        else if (dist < mMaxDistance)
        {
            speed = Mathf.Lerp(GeneralTaskConfiguration.Instance.medDistanceUVSpeed, GeneralTaskConfiguration.Instance.maxDistanceUVSpeed, (dist - mMediumDistance) / (mMaxDistance - mMediumDistance));
        }
        else
        {
            speed = GeneralTaskConfiguration.Instance.maxDistanceUVSpeed;
        }


        if (uvScroller != null)
            uvScroller.speedTexY = speed;
    }

    /// <summary>
    /// Each material's alpha eases toward alpha and reaches it once fadeTime has passed since
    /// fadeStarted. Fading in uses six times fadeTime, so with 0.5 the arrow vanishes within 0.5 s
    /// but takes up to 3 s to appear.
    /// </summary>
    protected void FadeInOutForRenderer()
    {
        foreach (Renderer r in renderers)
        {
            foreach (Material m in r.materials)
            {
                Color co = m.color;
                float fadeTime = GeneralTaskConfiguration.Instance.mFadeTime;
                if (alpha > 0) fadeTime *= 6f;
                co.a = Mathf.Lerp(co.a, alpha, (Time.time - fadeStarted) / fadeTime);
                m.color = co;
            }
        }
    }
}
