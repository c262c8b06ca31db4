/*
 * Moves an overlay icon along a circular arc around a fixed center. A linear tween supplies the
 * direction each frame, while the distance from the center at the start is kept as the radius. The
 * game polls update to learn when the move is done.
 */
using UnityEngine;

public class USSimonTweener : UIScript
{
    public Vector2 mCenterPosition = new Vector2(201.5f, 170.0f);
    private float mRadius;

    private Tweener2D tweener = new Tweener2D();
    public bool update;

    public USSimonTweener() : base()
    { }

    public void Start(Vector2 frm, Vector2 to, float duration)
    {
        mRadius = (frm - mCenterPosition).magnitude;

        tweener.Tween(frm, to, duration, TweenInterpolation.Linear);

        update = true;
    }

    void TweenUpdate()
    {
        bool done = false;
        // Done is decided before this frame's step, so one more step runs after the elapsed time
        // reaches the duration.
        if (tweener.elapsedTime >= tweener.duration)
        {
            done = true;
        }

        Vector2 pos = tweener.Update(Time.deltaTime);

        // Update Position with respect to center
        var center2P = pos - mCenterPosition;
        var directionFromCenter2P = center2P.normalized;
        // Projects the straight-line point onto the circle, so the icon travels along the arc
        // rather than the chord. Positions are then floored to whole units.
        pos = mCenterPosition + mRadius * directionFromCenter2P;
        pos.x = Mathf.Floor(pos.x);
        pos.y = Mathf.Floor(pos.y);
        owner.position = pos;

        if (done)
        {
            update = false;
        }
    }

    public override void OnInit()
    {
        update = false;
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        if (update)
        {
            TweenUpdate();
        }
    }
}
