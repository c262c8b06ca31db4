/*
 * On Tab, moves keyboard focus to the widget named by NextWidget, or to PreviousWidget when Shift
 * is held. On the Steam host, Shift is ignored and Tab always moves forward.
 */
using UnityEngine;

public class USTabBehaviour : UIScript
{
    private string mNextWidget;
    private string mPreviousWidget;

    public override void OnKey(KeyCode key, bool isDown)
    {
        if (key == KeyCode.Tab && isDown)
        {
            UIWidget newWidget = null;

            if ((Keyboard.Instance.IsKeyDown(KeyCode.LeftShift) || Keyboard.Instance.IsKeyDown(KeyCode.RightShift)) && GameSettings.host != Host.steam)
            {
                newWidget = UIManager.Instance.root.FindWidget(mPreviousWidget);
            }
            else
            {
                newWidget = UIManager.Instance.root.FindWidget(mNextWidget);
            }

            // Focus is given only to a widget whose event handling is All; otherwise the Tab press
            // does nothing.
            if (newWidget != null && newWidget.eventHandling == (uint)UIWidget.EventHandling.All)
            {
                UIManager.Instance.GiveFocusTo(newWidget);
            }
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("NextWidget"))
            mNextWidget = node.AsString();
        else if (node.TagIs("PreviousWidget"))
            mPreviousWidget = node.AsString();
    }
}
