using System;
using System.Collections.Generic;

/// <summary>
/// Attaches event scripts to its widget from its settings: each setting is named after a
/// GameEvents script and holds the event the script listens for; the setting's children
/// configure the script.
/// </summary>

public class USEventReceiver : UIScript
{
	List<GameEvents> mEvents = new List<GameEvents>();

	public override void OnSerializeFrom(TreeNode node)
	{
		Type type = Type.GetType(node.tag);

		if (type == null || !type.IsSubclassOf(typeof(GameEvents)))
		{
			UnityEngine.Debug.LogError("USEventReceiver: '" + node.tag + "' is not an event script");
			return;
		}

		GameEvents script = Activator.CreateInstance(type) as GameEvents;
		script.Init(owner);
		owner.AddExistingScript(script);
		script.SerializeFrom(node);

		if (string.IsNullOrEmpty(script.eventName))
		{
			script.eventName = node.AsString();
			EventReceiver.RegisterEvent(script);
		}
		mEvents.Add(script);
	}

	public override void OnDestroy()
	{
		foreach (GameEvents script in mEvents) script.DestroySelf();
		mEvents.Clear();
	}
}
