/*
 * While the transit flag is set, samples a spline at the time since mStart and writes its x, y and
 * z as the red, green and blue of the owner UISubPicture's back colour, stopping after the
 * spline's end time; TransitColor reads or sets that colour directly.
 */
using UnityEngine;

/// <summary>
/// transit color from one color to another
/// </summary>
internal class USTransitColor:UIScript
{

	private float mStart;
	private SplineV mSplineV=new SplineV();
	private bool mStartColorTransit=false;
	private UISubPicture mPicture;

	public Color TransitColor {
		get {
			return mPicture.backColor;
		}
		set {
			mPicture.backColor=value;
		}

	}
	public USTransitColor():base()
	{
		
	}

	public override void OnInit()
	{
		base.OnInit();
		
		mPicture = owner as UISubPicture;

	}
	
	public override void OnUpdate (bool dimensionsChanged)
	{
		
		base.OnUpdate (dimensionsChanged);
		
		if (mStartColorTransit)
		{//start from time 0 relative to animation
			Vector3 currPos = mSplineV.Sample(Time.time - mStart, true);

			mPicture.backColor = new Color(currPos.x, currPos.y, currPos.z);
			
			mStartColorTransit = (Time.time < mStart + mSplineV.endTime);
		}
	}

	
}
