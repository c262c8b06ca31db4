using System.Collections.Generic;

public class USChangeMode : UIScript
{
    protected List<GameEvents> mEvents = new List<GameEvents>();

    /// <summary>
    /// Called when the script gets de-serialized from the UI file.
    /// </summary>
    /// <param name="node">Tree node with the script XML tag in it.</param>
    public override void OnSerializeFrom(TreeNode node)
    {
        // Create an event delegate named after the node's tag.
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.eventName = node.tag;
        // The node's value names the edit mode the event switches the builder to.
        BuilderOptions.EditMode mode = (BuilderOptions.EditMode)System.Enum.Parse(typeof(BuilderOptions.EditMode), node.AsString());
        eventDelegate.callback = delegate(object param) { BuilderOptions.Instance.OnModeChanged(mode); };

        // Register it and keep it for later removal.
        EventReceiver.RegisterEvent(eventDelegate);
        mEvents.Add(eventDelegate);
    }

    public override void OnDestroy()
    {
        UnregisterEvents();
    }

    protected void UnregisterEvents()
    {
        // Unregisters every event added in OnSerializeFrom; clearing stops a second call from
        // repeating it.
        foreach (GameEvents evt in mEvents)
        {
            EventReceiver.UnregisterEvent(evt);
        }
        mEvents.Clear();
    }
}
