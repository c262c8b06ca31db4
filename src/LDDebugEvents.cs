/*
 * Draws a draggable on-screen window that shows eventName and a button that posts a true bool
 * notification under that name, for firing events by hand.
 */
using UnityEngine;

public class LDDebugEvents : MonoBehaviour 
{
    public string eventName = "EventName";

    private Rect windowRect = new Rect(10, 10, 260, 70);
    private Rect textFieldRect = new Rect(10, 25, 125, 25);
    private Rect buttonRect = new Rect(145, 25, 100, 25);

    void OnGUI()
    {
        // Storing the returned rect keeps the window where it was dragged.
        windowRect = GUI.Window(0, windowRect, WindowFunction, "Debug Events");
    }

    void WindowFunction(int windowId)
    {
        GUI.Label(textFieldRect, eventName);
        if ( GUI.Button(buttonRect, "FIRE EVENT"))
        {
            NotificationService<bool>.Notify(eventName,true);

        }
        GUI.DragWindow();
    }
}
