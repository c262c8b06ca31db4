using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lightweight alternative to registered message handlers, based
/// on C# type callbacks. This class is in charge of installing the click handlers on
/// the elements and of dispatching the registered callbacks.
/// </summary>
public class ActionRouter
{
	private Dictionary<string, ClickCallback> mCallbacks = new Dictionary<string, ClickCallback>();

	public ActionRouter()
	{

	}

	/// <summary>
	/// If no widget has this name, nothing is registered.
	/// </summary>
	public void RegisterClickListener(string widgetName, ClickCallback callback)
	{
		UIWidget widget = UIManager.Instance.root.FindWidget(widgetName);

		RegisterClickListener(widget, widgetName, callback);
	}

	/// <summary>
	/// Each assigned name can be registered only once. A second attempt is logged and ignored,
	/// leaving the first callback in place.
	/// </summary>
	public void RegisterClickListener(UIWidget widget, string AssignedName, ClickCallback callback)
	{
		if (widget == null)
		{
			return;
		}

		if (mCallbacks.ContainsKey(AssignedName))
		{
			Debug.LogError("Callback with name " + AssignedName + " already registered.");
			return;
		}

		USClickListener clickReceiver = widget.AddScript<USClickListener>();
		clickReceiver.parentRouter = this ;
		clickReceiver.assignedName = AssignedName;

		// Stored only after the listener is attached; a null widget returns before this point.
		mCallbacks[AssignedName] = callback;
	}

	private void executeCallback(string name, UIWidget widget)
	{
		mCallbacks[name].Invoke(name, widget);
	}

    public delegate void ClickCallback(string name, UIWidget widget);

	private class USClickListener : UIScript
	{
		public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
		{
			// Fires on button release, not press, for any mouse key.
			if (isDown == false)
				parentRouter.executeCallback(assignedName, owner);
		}

		public ActionRouter parentRouter;
		public string assignedName;
	}
}
