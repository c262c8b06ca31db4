/*
 * Turns horizontal mouse drags into rotation of the current dressing avatar about its vertical
 * axis, and changes the cursor faces while the pointer is over an avatar part. Update polls the
 * left button itself and routes to OnMouseDown, OnMouseDrag or OnMouseUp, and mIsMouseDown decides
 * which one runs. CursorScript keeps the cursor lookup cached until the application loses focus.
 */
using UnityEngine;

public class DragboxScript : MonoBehaviour {
	private	float	mMousePrevPos = Input.mousePosition.x;
	private bool    mIsMouseDown;
	private	float	mLastFrameDisplacement;
	
	private	float	mTotalDisplacement;
	public float TotalDisplacement
	{ get { return mTotalDisplacement; }
	}
	
	private USAWCursor cursorScript;
	/// <summary>
	/// Looked up on first use and then kept. It stays null while UIManager has no instance, so
	/// every caller checks it before use.
	/// </summary>
	private USAWCursor CursorScript
	{ get {
			if ( cursorScript == null && UIManager.Instance != null )
			{
				cursorScript = UIManager.Instance.cursor.GetScript<USAWCursor>();
			}
			return cursorScript;
		}
	}
	
	public void OnMouseDown() {
		mTotalDisplacement = 0.0f;
		mMousePrevPos = Input.mousePosition.x;

        mIsMouseDown = true;
	}
	
	public void OnMouseDrag() {
		if (mIsMouseDown)
		{
			// Horizontal pixels moved since the last frame. A 15 pixel move to the right turns the
			// avatar -15 degrees about Y and adds 15 to TotalDisplacement.
			mLastFrameDisplacement = Input.mousePosition.x - mMousePrevPos;
			mTotalDisplacement += mLastFrameDisplacement;
			mMousePrevPos = Input.mousePosition.x;			
			
			AvatarAssets currAvatar = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;
                if (currAvatar != null)
                {
					currAvatar.avatarGameObj.transform.Rotate(new Vector3(0, -mLastFrameDisplacement, 0));
                }			
		}
	}
	
	public void OnMouseUp() {
		if (mIsMouseDown)
		{
			mIsMouseDown = false;
		}
	}
	
	private void Update()
	{
		if (mIsMouseDown)
		{
			if (Input.GetMouseButtonUp(0))
				OnMouseUp();
			else
				OnMouseDrag();
		}
		else if ((Input.GetMouseButtonDown(0)) && (UIManager.Instance.widgetUnderMouse == null))
		{
			// A drag starts only when no UI widget is under the pointer, so presses on menus never
			// rotate the avatar.
			OnMouseDown();
		}
		
		// Cursor.
		if ( CursorScript != null )
		{
			if (Mouse.Instance != null
				&& Mouse.Instance.gameObjectUnderMouse != null
				&& Mouse.Instance.gameObjectUnderMouse.GetComponent<AvatarProperty>() != null)
			{
				CursorScript.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
			}
			else
			{
				if ( UIManager.Instance.widgetUnderMouse == null )
				{
					CursorScript.ResetFaces();
				}
			}
		}
	}
	
	void OnDestroy()
	{
		if ( CursorScript != null )
		{
			CursorScript.ResetFaces();
		}
	}
	
	void OnApplicationFocus( bool hasFocus )
	{
		if ( ! hasFocus )
		{
			// Dropping the cached cursor makes CursorScript fetch it again on its next access.
			cursorScript = null;
		}
	}
}
