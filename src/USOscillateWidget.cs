/*
 * Moves the owner back and forth between two points set relative to its rounded starting position,
 * using a sinusoidal ease-in-out tween. Direction reverses each time the end is reached. Movement
 * starts from Oscillate or, for loaded widgets, from OnPostSerialize, and advances only while the
 * owner is visible. Destroying the script puts the owner back at the recorded origin.
 */
using UnityEngine;

public class USOscillateWidget : UIScript
{
    private Vector2 mOrigPos = Vector2.zero;

    private Vector2 mStart = Vector2.zero;
    private Vector2 mEnd = Vector2.zero;
    private float mDuration = 0.0f;
    private bool mTweening = false;
    private Tweener2D mTweener = new Tweener2D();


    public void Oscillate(Vector2 startOffset, Vector2 endOffset, float duration)
    {
        mStart = mOrigPos + startOffset;
        mEnd = mOrigPos + endOffset;
        mDuration = duration;

        StartMovement();
    }

    public override void OnInit()
    {
        // The origin is rounded to whole units; (10.6, 4.2) is stored as (11, 4), which OnDestroy
        // later restores.
        mOrigPos = new Vector2( Mathf.Round( owner.position.x ), Mathf.Round( owner.position.y ) );
    }

    public override void OnDestroy()
    {
        owner.position = mOrigPos;
    }

    private void StartMovement()
    {
        mTweener.Tween(mStart, mEnd, mDuration, TweenInterpolation.SinusoidalEaseInOut);
        mTweening = true;
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        if(mTweening)
        {
            owner.position = mTweener.Update(Time.deltaTime);
            
            // Both coordinates must equal the end exactly before the endpoints swap and a new
            // tween starts back the other way.
            if(owner.position.x == mEnd.x)
            {
                if(owner.position.y == mEnd.y)
                {
                    Vector2 temp = mStart;
                    mStart = mEnd;
                    mEnd = temp;
                    StartMovement();
                }
            }
        }
    }

    public override void OnVisibilityChanged( bool pState )
    {
        base.OnVisibilityChanged( pState );

        // Hiding stops updates and showing resumes them from wherever the current tween stands.
        mTweening = pState;
    }

    public override void OnSerializeFrom( TreeNode node )
    {
        base.OnSerializeFrom(node);

        if(node.TagIs("Start"))
        {
            // Serialized Start and End offsets are added to the owner's position at load time, not
            // to mOrigPos.
            mStart = owner.position + node.AsVector2();
        }
        if(node.TagIs("End"))
        {
            mEnd = owner.position + node.AsVector2();
        }
        if(node.TagIs("Duration"))
        {
            mDuration = node.AsFloat();
        }
    }

    public override void OnPostSerialize()
    {
        base.OnPostSerialize();

        // The tween starts whatever the visibility, but it only advances once the owner is
        // visible.
        StartMovement();

        mTweening = owner.visible;
    }
}
