using UnityEngine;

/// <summary>
/// Watches for a mouse swipe in the direction LineAngle (degrees, 0 = right, 90 = up) once
/// ShowGesture is called, and sends "OnGesture" when one is made. With displayArrows it also
/// draws an arrow showing the direction to swipe in.
/// </summary>

public class USGestureDetection : MonoBehaviour
{
	// Shortest swipe, in pixels, and how far off the line it may go, in degrees
	const float cMinLength = 50f;
	const float cTolerance = 30f;

	// Arrows for right, up-right, up, ... going round anticlockwise
	static readonly string[] cArrows = { "\u2192", "\u2197", "\u2191", "\u2196", "\u2190", "\u2199", "\u2193", "\u2198" };

	public float LineAngle = 0f;
	public bool displayArrows = true;

	bool mActive = false;
	bool mPressed = false;
	Vector3 mStart;

	/// <summary>
	/// Start watching for the gesture.
	/// </summary>

	public void ShowGesture()
	{
		mActive = true;
		mPressed = false;
	}

	void Update()
	{
		if (!mActive) return;

		if (Input.GetMouseButtonDown(0))
		{
			mPressed = true;
			mStart = Input.mousePosition;
		}
		else if (mPressed && Input.GetMouseButtonUp(0))
		{
			mPressed = false;

			Vector3 swipe = Input.mousePosition - mStart;
			if (new Vector2(swipe.x, swipe.y).magnitude < cMinLength) return;

			float angle = Mathf.Rad2Deg * Mathf.Atan2(swipe.y, swipe.x);
			if (Mathf.Abs(Mathf.DeltaAngle(angle, LineAngle)) <= cTolerance)
			{
				mActive = false;
				NotificationService<object>.Notify("OnGesture", this);
			}
		}
	}

	void OnGUI()
	{
		if (!mActive || !displayArrows) return;

		// An arrow pointing the way to swipe, in the middle of the screen
		int octant = Mathf.RoundToInt(Mathf.Repeat(LineAngle, 360f) / 45f) % 8;
		GUI.Label(new Rect(Screen.width * 0.5f - 10f, Screen.height * 0.5f - 10f, 20f, 20f), cArrows[octant]);
	}
}
