using UnityEngine;

/// <summary>
/// Touch joystick drawn by a GUITexture; position gives the stick offset, tapCount the taps seen.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class Joystick : MonoBehaviour
{
	#region User Input Variables
		// Only used for touch pad joysticks. Defines the area of the screen
		// that can be touched to input a command.
		public bool touchPad = false; // For most joysticks, this variable is set to false, but enabling it allows for joysticks with activation areas set by the function calls instead of by screen touches
		public Rect touchZone;
		public Vector2 deadZone = Vector2.zero; // Control when position is output. (Independent on each axis)
		public bool normalize = false; // If normalized output is true then the axes are frame normalized from whatever the authored values are before moving the sprite or setting the axis.
	#endregion
	
	#region Working & Output Variables
		[HideInInspector]
		public Vector2 position; // [-1, 1] in x,y (accessable by other scripts)
		[HideInInspector]
		public int tapCount; // Current tap count
		
		private int lastFingerId = -1; // Finger last used for this joystick
		private float tapTimeWindow = 0f; // How much time there is left for a tap to occur
		private Vector2 fingerDownPos;
		/// <summary>
		/// Never assigned here, so it stays 0 and the tap window closes on the next frame.
		/// </summary>
		private static float tapTimeDelta;
	#endregion
	
	#region System Variables
		private GUITexture gui; // Joystick graphic
		private Rect defaultRect; // Default position / extents of the joystick graphic
		
		private class Boundary
		{
			public Vector2 min = Vector2.zero;
			public Vector2 max = Vector2.zero;
		}
		private Boundary guiBoundary = new Boundary(); // Boundary for joystick graphic
		private Vector2 guiTouchOffset; // Offset to apply to touch input
		private Vector2 guiCenterAtStart;
		private Vector2 guiCenter; // Center of joystick
	#endregion
	//----------------------------------------
	
	private static bool enumeratedJoysticks = false;
	
	/// <summary>
	/// Shared by all instances and filled on first Update; Disable clears the flag so the list is
	/// rebuilt.
	/// </summary>
	static Joystick[] joysticks = null; // A static collection of all joysticks
	
	private bool mAllowVertical = true;
	private bool mAllowHorizontal = true;

	public void SetOptions(bool allowVerticalMovement,bool allowHorizontalMovement)
	{
		mAllowHorizontal = allowHorizontalMovement;
		mAllowVertical = allowVerticalMovement;
	}

	public void Start()
	{
		gui = GetComponent<GUITexture>();
		defaultRect = gui.pixelInset;

		if (UIManager.Instance != null) {
			defaultRect.width *= UIManager.Instance.resolutionScale;
			defaultRect.height *= UIManager.Instance.resolutionScale;
			// Converts the viewport-space transform position into pixels and folds it into
			// pixelInset; the transform is zeroed afterwards so the offset isn't applied twice.
			defaultRect.x = transform.position.x * Screen.width + gui.pixelInset.x * UIManager.Instance.resolutionScale;
			defaultRect.y = transform.position.y * Screen.height + gui.pixelInset.y * UIManager.Instance.resolutionScale;
		} else {
			defaultRect.x = transform.position.x * Screen.width + gui.pixelInset.x;
			defaultRect.y = transform.position.y * Screen.height + gui.pixelInset.y;
		}
		gui.pixelInset = defaultRect;
		transform.position = Vector2.zero;

		if (touchPad)
		{
			//If a texture has been assigned, then use this as the touchZone boundary.
			if (gui.texture)
				touchZone = defaultRect;
		}
		else
		{
			//This is an offset for touch input to match with the top left corner of the GUI
			guiTouchOffset.x = defaultRect.width * 0.5f;
			// Half the graphic size, so the stick can travel half its width or height from the
			// center.
			guiTouchOffset.y = defaultRect.height * 0.5f;
			
			//Cache the center of the GUI, since it doesn't change
			guiCenterAtStart = defaultRect.center;
			guiCenter = new Vector2(guiCenterAtStart.x,guiCenterAtStart.y);
					
			//Determine the XY boundary for the joystick graphic. (Using the unscaled defaultRect)
			guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
			guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
			guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
			guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
		}
	}
	
	public void Disable()
	{
		enumeratedJoysticks = false;
		gameObject.active = false;
	}

	public void ResetJoystick()
	{
		gui.pixelInset = defaultRect;
		lastFingerId = -1;
		position = Vector2.zero;
		tapCount = 0;
		fingerDownPos = Vector2.zero;
		guiCenter = new Vector2(guiCenterAtStart.x, guiCenterAtStart.y);

		Color c = gui.color;
		// Faded alpha while idle; a new touch raises it to 0.3.
		c.a = 0.125f;
		gui.color = c;
	}

	private bool IsFingerDown()
	{
		return lastFingerId != -1;
	}

	/// <summary>
	/// Called by another joystick that just claimed fingerId, so the same finger never drives two
	/// sticks.
	/// </summary>
	private void LatchedFinger(int fingerId)
	{
		// If another joystick has latched this finger, then release it
		if (lastFingerId == fingerId)
			ResetJoystick();
	}

	public void Update()
	{

		// Fill the list with our joysticks
		if (!enumeratedJoysticks)
		{
			joysticks = FindObjectsOfType(typeof(Joystick)) as Joystick[];
			
			enumeratedJoysticks = true;
		}
		
		int touchCount = Input.touchCount;
		
		// Adjust the tap time window while it still available
		if ( tapTimeWindow > 0)
			tapTimeWindow -= Time.deltaTime;
		else
			tapCount = 0;
		
		if (touchCount == 0) {
			// No touches at all resets the stick, centering it and clearing taps.
			ResetJoystick();
		}
		else
		{
			// Detect all touches
			for (int i = 0; i < touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				Vector2 touchPos = touch.position - guiTouchOffset;
				bool insideTouchZone = false;
				
				// Touch Pad:
				if (touchPad)
				{
					// Only process touches inside the assigned touch zone
					if (touchZone.Contains(touch.position))
					{
						insideTouchZone = true;
					}
				}
				// Non Touch Pad:
				else if (gui.HitTest (touch.position))
				{
					// Only consider starting a new touch if this is one of the first touches
					insideTouchZone = true;
					
					// On a new touch the stick recenters where the finger landed, so movement is
					// measured from the touch point.
					if ( touch.phase == TouchPhase.Began )
					{
						// Use the touch point as the new center
						guiCenter = touch.position;
						guiBoundary.min.x = touchPos.x - guiTouchOffset.x;
						guiBoundary.max.x = touchPos.x + guiTouchOffset.x;
						guiBoundary.min.y = touchPos.y - guiTouchOffset.y;
						guiBoundary.max.y = touchPos.y + guiTouchOffset.y;
					}
				}
				
				if ( insideTouchZone )
				{
					// If this finger is not already associated with a joystick (or this joystick)
					if ( lastFingerId == -1 || lastFingerId != touch.fingerId )
					{
						Color c = gui.color;
						c.a = 0.3f;
						gui.color = c;

						// If this joystick is a touch pad, then start the finger delta from the starting position
						if (touchPad)
						{
							fingerDownPos = touch.position;
						}
						
						// Latch the finger if this is a new touch
						lastFingerId = touch.fingerId;
						
						// Accumulate taps if it is within the time window
						if ( tapTimeWindow > 0 )
							tapCount++;
						else
						{
							tapCount = 1;
							tapTimeWindow = tapTimeDelta;
						}
						
						// Notify other joysticks that the finger is used
						foreach (Joystick j in joysticks)
						{
							if (j != this)
							{
								j.LatchedFinger(touch.fingerId);
							}
						}
					}
				}
				
				// Only accept updates from this joystick's latched finger.
				if ( lastFingerId == touch.fingerId )
				{
					// Takes the system tap count if it reports more taps than counted here.
					if (touch.tapCount > tapCount) tapCount = touch.tapCount;
					
					if ( touchPad )
					{
						// For a touchpad, let the touch start anywhere the touch and move relative from there
						position.x = touch.position.x - fingerDownPos.x;
						position.y = touch.position.y - fingerDownPos.y;
					}
					else
					{
						// For the joystick, move the joystick with the touch up to its extent from the center
						
						Rect r = gui.pixelInset;
						// Disabled axes keep their inset, so that axis of the output stays fixed.
						if (mAllowHorizontal) {
							r.x = Mathf.Clamp(touchPos.x, guiBoundary.min.x, guiBoundary.max.x); 
						}
	   					if (mAllowVertical) {
							r.y = Mathf.Clamp (touchPos.y, guiBoundary.min.y, guiBoundary.max.y); 
						}
						gui.pixelInset = r;
					}
					
					// Check for finger lift
					if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
					{
						ResetJoystick();
					}
				} 
			}
		}
		
		// Compute the position
		// For non-touchpads, set the position relative to the joystick graphic's center
		if ( !touchPad )
		{
			// Offset from the center over the half size; at a boundary this gives -1 or 1.
			position.x = (gui.pixelInset.x+guiTouchOffset.x - guiCenter.x) / (guiTouchOffset.x);
			position.y = (gui.pixelInset.y+guiTouchOffset.y - guiCenter.y) / (guiTouchOffset.y);
		}
		
		// Normalize the values if desired.
		float absJoyPosX = Mathf.Abs(position.x);
		float absJoyPosY = Mathf.Abs(position.y);
		// The dead zone is tested against the raw value, before normalizing.
		if (absJoyPosX < deadZone.x)
		{
		  position.x = 0;
		}
		else if (normalize)
		{
		  // Scales by half the width; e.g. a 40 pixel touchpad drag on a 200 wide graphic gives
		  // 0.4.
		  position.x = Mathf.Clamp((2 * position.x) / (defaultRect.width), -1 ,1);
		}
		
		if (absJoyPosY < deadZone.y) 
		{
		  position.y = 0;
		}
		else if (normalize)
		{
		  position.y = Mathf.Clamp((2 * position.y) / (defaultRect.height), -1 ,1);
		}
	}
}
