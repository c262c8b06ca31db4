/*
 * Spins a world-map carousel about its Y axis, where each zone takes 360/numberOfZones degrees.
 * Mouse drags, the horizontal axis, or A/D and arrow-key releases move it. closestPoint then holds
 * the target zone index, and a one-second Tweener3D eases the rotation toward it in Update. The
 * IsTweening setter hides the particles under the selected thumbnail's "select" child while it
 * moves and shows them again when it stops. Only one instance is kept in the static Instance:
 * enabling a new one destroys the previous component.
 */
using UnityEngine;


public class WorldMapRotate : MonoBehaviour
{
	private static WorldMapRotate	mInstance = null;
	/// <summary>
	/// Target zone index, not degrees; StartTween and its variants multiply it by degreesPerZone.
	/// </summary>
	private float				closestPoint = 0.0f;
	public bool					tweening = false;
	private Tweener3D			tweener;
	private float				degreesPerZone;
	private bool				isKeyHeld = false;
	public ZoneThumbnail		currentlySelected;

	public float movementSpeed = 1f;
	/// <summary>
	/// The default of 16 zones gives 22.5 degrees per zone.
	/// </summary>
	public float numberOfZones = 16;
	public float keySensitivity = 0.5f;

	void OnEnable()
	{
		tweener = new Tweener3D();
		// Computed only on enable, so a later change to numberOfZones needs a re-enable to take
		// effect.
		degreesPerZone = 360f / numberOfZones;

		if (mInstance != null)
		{
			DestroyImmediate(mInstance);
		}
		
		mInstance = this;
	}

	void OnDisable()
	{
		tweener = null;

		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	public static WorldMapRotate Instance { get { return mInstance; } }

	/// <summary>
	/// OnStartTween and OnEndTween fire only when the value actually changes.
	/// </summary>
	public bool IsTweening { get {return tweening;} set {
		if (tweening != value) {
			tweening = value;
			if (tweening)
				OnStartTween ();
			else
				OnEndTween ();
		}
	} }

	private void OnStartTween()
	{
		if (currentlySelected != null)
		{
			Transform select = currentlySelected.gameObject.transform.FindChild("select");
			
			if (select != null)
			{
				foreach (ParticleRenderer ps in select.GetComponentsInChildren<ParticleRenderer>())
				{
					ps.enabled = false;
				}
			}
		}
	}

	private void OnEndTween()
	{
		if (currentlySelected != null)
		{
			Transform select = currentlySelected.gameObject.transform.FindChild("select");
			
			if (select != null)
			{
				foreach (ParticleRenderer ps in select.GetComponentsInChildren<ParticleRenderer>())
				{
					ps.enabled = true;
				}
			}
		}
	}

	//This allows a zone thumbnail to trigger the rotator manually.
	public void RotateToZone(float destPoint)
	{
		if ((currentlySelected != null) && (destPoint == currentlySelected.ordinal))
			return;

		closestPoint = destPoint;
		StartTween();
	}

	//Allows the mouse to control the spinning.
	public void RotateBegin(float xMouseMovement)
	{
		// If a tween was running, clearing the flag re-enables the particles through OnEndTween,
		// so OnStartTween is called directly to keep them hidden during the drag.
		IsTweening = false;
		OnStartTween();
		transform.Rotate(-Vector3.up * (xMouseMovement * movementSpeed));
	}

	//When the mouse is let go, the spinner picks the nearest zone to snap to.
	public void RotateEnd()
	{
		// The angle is snapped to the nearest zone index: at 100 degrees with 16 zones, 100/360*16
		// is about 4.44, which rounds to 4 and targets 90 degrees.
		closestPoint = Mathf.Round(transform.eulerAngles.y / 360 * numberOfZones);
		StartTween();
	}

	//Keypress control for WorldMapRotate. Same logic as described above.
	void Update ()
	{
		//Use horizontal axis for console controllers or d-pad
		if (Mathf.Abs(Input.GetAxis("Horizontal")) > keySensitivity)
		{
			transform.Rotate(Vector3.up * (Input.GetAxis("Horizontal") * movementSpeed));
			isKeyHeld = true;
		}
		else if (isKeyHeld)
		{
			isKeyHeld = false;
			// This is the first frame after the axis falls back within keySensitivity, and it
			// snaps the same way RotateEnd does.
			closestPoint = Mathf.Round(transform.eulerAngles.y / 360 * numberOfZones);
			StartTween();
		}
		else if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.A) || UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.LeftArrow))
		{
			closestPoint -= 1;
			// With 16 zones, stepping left from -15 reaches -16, which wraps back to 0.
			if (closestPoint <= -numberOfZones)
				closestPoint += numberOfZones;

			StartTweenToLeft();
		}
		else if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.D) || UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.RightArrow))
		{
			closestPoint += 1;
			if (closestPoint >= numberOfZones)
				closestPoint -= numberOfZones;
			
			StartTweenToRight();
		}
		
		
		if (tweening)
		{
			// The tweener's value overwrites the angles each frame; once elapsedTime reaches
			// duration, IsTweening turns false and fires OnEndTween.
			transform.eulerAngles = tweener.Update(Time.deltaTime);
			IsTweening = tweener.elapsedTime < tweener.duration;
		}
	}

	private void StartTween()
	{
		float destPoint = Mathf.Round(closestPoint * degreesPerZone);

		// The target is shifted by 360 degrees so the tween takes the short way. For example, from
		// 350 to index 0 becomes 350 to 360.
		if (Mathf.Abs(transform.eulerAngles.y - destPoint) > 180f)
		{
			if (destPoint > 180f)
			{
				destPoint -= 360f;
			}
			else
			{
				destPoint += 360f;
			}
		}

		Vector3 dest = new Vector3(transform.eulerAngles.x, destPoint, transform.eulerAngles.z);
		tweener.Tween(transform.eulerAngles, dest, 1.0f, TweenInterpolation.CircularEaseOut);
		IsTweening = true;
	}

	private void StartTweenToLeft()
	{
		// closestPoint can be negative here; for example, index -2 with 16 zones gives -45, so
		// from 0 the angle decreases by 45 degrees.
		float destPoint = Mathf.Round(closestPoint * degreesPerZone);

		if (transform.eulerAngles.y - destPoint > 360)
		{
			destPoint += 360;
		}

		Vector3 dest = new Vector3(transform.eulerAngles.x, destPoint, transform.eulerAngles.z);
		tweener.Tween(transform.eulerAngles, dest, 1.0f, TweenInterpolation.CircularEaseOut);
		IsTweening = true;
	}

	private void StartTweenToRight()
	{
		float destPoint = Mathf.Round(closestPoint * degreesPerZone);

		// Keeps the rotation increasing. For example, from 350 with the index wrapped to 0, the
		// target becomes 360 instead of 0.
		if (destPoint< transform.eulerAngles.y)
			destPoint+=360;

		Vector3 dest = new Vector3(transform.eulerAngles.x, destPoint, transform.eulerAngles.z);
		tweener.Tween(transform.eulerAngles, dest, 1.0f, TweenInterpolation.CircularEaseOut);
		IsTweening = true;
	}
}
