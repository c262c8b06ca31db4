using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class FPS : MonoBehaviour {

	float mUpdateInterval = 0.5f;
	/// <summary>
	/// Sums timeScale/deltaTime each frame, so fps is the average of the per-frame rates, scaled by
	/// timeScale.
	/// </summary>
	float mAccum = 0; // FPS accumulated over the interval
	float mFrames = 0; // Frames drawn over the interval
	float mTimeLeft; // Left time for current interval
	public float fps;
	
	void Start () 
	{
		if( !GetComponent<GUIText>())
		{
			enabled = false;
			return;
		}
		
		mTimeLeft = mUpdateInterval;
	}
	
	void Update () 
	{
		mTimeLeft -= Time.deltaTime;
		mAccum += Time.timeScale/Time.deltaTime;
		mFrames ++;
		
		// Interval ended - update GUI text and start new interval
		if( mTimeLeft <= 0.0 )
		{
			fps=mAccum/mFrames;
			// display two fractional digits (f2 format)
			GetComponent<GUIText>().text = "fps = "+fps.ToString("f2");
			mTimeLeft = mUpdateInterval;
			mAccum = 0f;
			mFrames = 0f ;
		}
	}
}
