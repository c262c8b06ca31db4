/*
 * Moves the object back and forth between two offsets from the local position it had when enabled,
 * starting a new elastic tween each time the previous one finishes and writing the tweened
 * position every physics step.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Misc/Move Object")]
public class MoveObject : MonoBehaviour {
// which direction are we going?
    public bool mMoveToMax;
    public Vector3 mMaxLocation;
    public Vector3 mMinLocation;
    private Vector3 mStartLoc;
    public float mDuration;
    public string mTween = " ";
    
    private Tweener3D mTweener = new Tweener3D();
    protected TweenInterpolation.TweenFunction mTweenFunction;
    private int count;
    #region Mono Baheviour
    void OnEnable()
    {
        // Making the body kinematic keeps physics from fighting the direct position writes below.
        if(gameObject.GetComponent<Rigidbody>() != null)
            gameObject.GetComponent<Rigidbody>().isKinematic = true;
        mStartLoc = gameObject.transform.localPosition;
    }
    
    void Start()
    {
    }
		
    void FixedUpdate()
    {
        // mMoveToMax picks the next target and flips each leg, so legs alternate between start+max
        // and start+min, each starting from the current position.
        if(mTweener.elapsedTime >= mTweener.duration)
        {
            count++;
            if(mMoveToMax)
            {
                mMoveToMax = false;
                mTweener.Tween(gameObject.transform.localPosition,  mStartLoc + mMaxLocation , 
                               mDuration, TweenInterpolation.ElasticEaseInOut); 
            }
            else
            {
                mMoveToMax = true;
                mTweener.Tween(gameObject.transform.localPosition, mStartLoc + mMinLocation , 
                               mDuration, TweenInterpolation.ElasticEaseInOut); 
                
            }
        }
        
        gameObject.transform.localPosition = mTweener.Update(Time.fixedDeltaTime);
    }
    #endregion
    
}
