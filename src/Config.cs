/*
 * Unity component that pumps the Mouse and Keyboard singletons every frame and turns application
 * focus changes into BrowserWindow notifications and cursor setup. Start runs the focus path once,
 * so the custom cursor exists from the first frame.
 */
using UnityEngine;

public class Config : MonoBehaviour
{
    private Vector2 mMousePosOnFocus;

    public bool updateMouse = true;
    public bool updateKeyboard = true;

    void Update()
    {
        if ( this.updateMouse == true )
        {
            Mouse.Instance.Update();
        }

        if( this.updateKeyboard == true )
        {
            Keyboard.Instance.Update();
        }
    }

    public void OnFocus()
    {
        // Remembered so OnBlur can tell whether the mouse moved while the window had focus.
        this.mMousePosOnFocus = Mouse.Instance.position;
        BrowserWindow.Instance.OnFocus( true );

        
        if ( UIManager.Instance == null )
        {
            return;
        }

        Cursor.visible = false;
        
        if (UIManager.Instance.cursor == null)
        {
            UIManager.Instance.cursor = new UICursor();
        }

        USAWCursor script = UIManager.Instance.cursor.GetScript<USAWCursor>();

        if (script == null)
        {
            // OnInit runs only when the cursor had no USAWCursor yet, so repeated focus events do
            // not initialise it twice.
            UIManager.Instance.cursor.AddScript<USAWCursor>().OnInit();
        }

        CursorManager.Instance.GetFace();
    }

    public void OnBlur()
    {
        // Loss of focus reaches BrowserWindow only when the mouse position differs from the one
        // saved on the last focus.
        if( this.mMousePosOnFocus != Mouse.Instance.position )
        {
            BrowserWindow.Instance.OnFocus( false );
        }

        Cursor.visible = true;
        
        if ( UIManager.Instance == null )
        {
            return;
        }

        UIManager.Instance.cursor.RemoveScript<USAWCursor>();
        UIManager.Instance.cursor = null;
    }

    private void OnApplicationFocus( bool hasFocus )
    {
        if( hasFocus == true )
        {
            this.OnFocus();
        }
        else
        {
            this.OnBlur();
        }
	}

	// Use this for initialization
	void Start()
    {
        this.OnFocus();
	}
}
