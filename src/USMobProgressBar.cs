/*
 * Shows progress by moving the owner region's right edge between the left and right edges captured
 * in OnInit. Setting either count redraws the bar.
 */
using UnityEngine;

// Updates the position via container width so does not control the width
public class USMobProgressBar : UIScript {
	private int mTotalProgress = 1;
	private int mCurrentProgress = 0;
		
	public int totalProgress {
		get { return mTotalProgress; }
		set {
			mTotalProgress = value;
			UpdateVisual();
		}
	}
	
	public int currentProgress {
		get { return mCurrentProgress; }
		set {
			mCurrentProgress = value;
			UpdateVisual();
		}
	}

	float mLeft;
    float mRight;

    /// <summary>
    /// Must run before UpdateVisual; until then both edges are 0 and the bar has no width.
    /// </summary>
    public override void OnInit() {
        mLeft = owner.region.left.mAbsolute;
        mRight = owner.region.right.mAbsolute;
    }
	
	public void UpdateVisual() {
		// With left 10, right 110 and progress 3 of 4, the ratio is 0.75 and the right edge goes
		// to 10 + 100 × 0.75 = 85.
		float progress = mCurrentProgress/(float)mTotalProgress;
		float width = mRight - mLeft;
		owner.region.SetRight (0, mLeft + width * progress);
	}
}
