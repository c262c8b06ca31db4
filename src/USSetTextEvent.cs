using UnityEngine;

/// <summary>
/// Shows the event's value (a string or a number) as the owning label's text. Owners that are not
/// labels are ignored.
/// </summary>
public class USSetTextEvent : GameEvents
{
    public override void FireEvent(object param)
    {
        UILabel widget = owner as UILabel;
        if (widget != null && param != null)
        {
            widget.text = param.ToString();
        }
    }
}
