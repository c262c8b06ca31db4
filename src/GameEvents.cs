/// <summary>
/// Script that listens for a named event of the EventReceiver and acts on it in FireEvent.
/// In a layout it reads its event name from an "Event" child of its script node; the subclasses
/// read their own settings from the same node.
/// </summary>

public class GameEvents : UIScript
{
	// Name of the event this script listens for
	public string eventName;

	public virtual void FireEvent(object param)
	{
	}

	/// <summary>
	/// The whole script node is handed over at once, so subclasses can read its children.
	/// </summary>

	public override void SerializeFrom(TreeNode root)
	{
		OnSerializeFrom(root);
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (!node.hasChildren) return;

		foreach (TreeNode child in node.children)
		{
			if (child.TagIs("Event"))
			{
				if (!string.IsNullOrEmpty(eventName)) EventReceiver.UnregisterEvent(this);
				eventName = child.AsString();
				EventReceiver.RegisterEvent(this);
			}
		}
	}

	public override void OnSerializeTo(TreeNode root)
	{
		if (!string.IsNullOrEmpty(eventName)) root.AddChild("Event", eventName);
	}

	public override void OnDestroy()
	{
		if (!string.IsNullOrEmpty(eventName)) EventReceiver.UnregisterEvent(this);
	}
}
