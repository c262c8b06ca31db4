/*
 * Wraps Unity's mouse input for the game. It names the button indices, passes button queries
 * through to Input, and keeps the mouse movement since the previous OnUpdate call.
 */
using UnityEngine;

public class MarblesInputManager : MarblesSingleton<MarblesInputManager>
{
    /// <summary>
    /// Unity's indices: 0 is left, 1 is right and 2 is middle.
    /// </summary>
    public static int MouseButtonLeft = 0;
    public static int MouseButtonRight = 1;
    public static int MouseButtonMiddle = 2;
    /// <summary>
    /// The position saved at the last OnUpdate, or at OnStart before any update, from which the
    /// next delta is measured.
    /// </summary>
    private Vector3 mMousePositionPre = Vector3.zero;
    private Vector3 mMousePositionDelta = Vector3.zero;
    
    public Vector3 mousePositionDelta { get { return mMousePositionDelta; } }
    
    public void OnStart()
    {
        mMousePositionPre = Input.mousePosition;
    }
    
    /// <summary>
    /// Must run once per frame before anything reads mousePositionDelta. MarblesMainMonoBehavior
    /// calls it first in Update. If the mouse moves from (100, 50) to (110, 50), the delta is (10,
    /// 0, 0).
    /// </summary>
    public void OnUpdate()
    {
        Vector3 newMousePosition = Input.mousePosition;
        // Calculate move delta
        mMousePositionDelta = newMousePosition - mMousePositionPre;
        mMousePositionPre = newMousePosition;
    }
    
    public bool IsMouseLeftButtonDown()
    {
        // Uses GetMouseButton, so it stays true for as long as the button is held, not only on the
        // frame it is pressed.
        return Input.GetMouseButton(MouseButtonLeft);
    }
    
    public bool GetMouseButton(int button)
    {
        return Input.GetMouseButton(button);
    }
    
    public bool GetMouseButtonDown(int button)
    {
        // True only on the frame the button goes down. The game states rely on this so that one
        // click triggers only one transition.
        return Input.GetMouseButtonDown(button);
    }
}
