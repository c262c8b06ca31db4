/*
 * Base for QA tool panels. On init it moves the owning frame to the front, takes focus, becomes
 * the manager's active tool and wires the close and main-menu buttons. Subclasses register more
 * click handlers through AssignCallback and read or write text widgets by name. AssignCallback
 * records each handler so OnDestroy can unregister them all. OnDestroy also removes the frame and
 * clears the active tool only if it still points to this panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class QAToolsUI : UIScript
{
	/// <summary>
	/// Every delegate this panel registered, kept so all of them can be unregistered on destroy.
	/// </summary>
	private List<EventDelegate> mEventsList = new List<EventDelegate>();

	public override void OnInit()
	{
		UIFrame uIFrame = owner as UIFrame;
		if (uIFrame != null)
		{
			// Index 0 places this frame first among the front frames.
			UIManager.Instance.InsertFrontFrameAt(uIFrame, 0);
		}
		if (QAToolsManager.Instance != null)
		{
			UIManager.Instance.GiveFocusTo(owner);
			QAToolsManager.Instance.activeTool = this;
		}
		AssignCallback("ClosePanel", Close);
		AssignCallback("MainMenu", GoToMainMenu);
	}

	public override void OnDestroy()
	{
		UIFrame uIFrame = owner as UIFrame;
		if (uIFrame != null)
		{
			UIManager.Instance.RemoveFrontFrame(uIFrame);
		}
		// Another tool may have become active in the meantime, so only this panel's own reference
		// is cleared.
		if (QAToolsManager.Instance != null && QAToolsManager.Instance.activeTool == this)
		{
			QAToolsManager.Instance.activeTool = null;
		}
		UnRegisterEvents();
	}

	public virtual void PrepareCallBacks()
	{
	}

	protected virtual void AssignCallback(string name, EventDelegate.EvntDelegate onEventCallBack)
	{
		AssignCallback(name, onEventCallBack, null);
	}

	/// <summary>
	/// The event name is the widget name plus ": Click", for example "ClosePanel: Click".
	/// </summary>
	protected virtual void AssignCallback(string name, EventDelegate.EvntDelegate onEventCallBack, object param)
	{
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.eventName = name + ": Click";
		eventDelegate.callback = onEventCallBack;
		eventDelegate.param = param;
		mEventsList.Add(eventDelegate);
		EventReceiver.RegisterEvent(eventDelegate);
	}

	/// <summary>
	/// Returns null when the widget is missing or is not a text area.
	/// </summary>
	protected virtual string GrabText(string widgetName)
	{
		UITextArea uITextArea = owner.FindWidget(widgetName) as UITextArea;
		return (uITextArea == null) ? null : uITextArea.text;
	}

	protected void AssignText(string textFieldName, string text)
	{
		UITextArea uITextArea = owner.FindWidget(textFieldName) as UITextArea;
		if (uITextArea != null)
		{
			uITextArea.text = text;
			uITextArea.wordWrap = false;
		}
	}

	/// <summary>
	/// Tries an input field first, then an editable area with the same name, and returns null if
	/// neither exists.
	/// </summary>
	protected virtual string GrabInput(string widgetName)
	{
		UIInput uIInput = owner.FindWidget(widgetName) as UIInput;
		if (uIInput != null)
		{
			return uIInput.text;
		}
		UIEditableArea uIEditableArea = owner.FindWidget(widgetName) as UIEditableArea;
		return (uIEditableArea == null) ? null : uIEditableArea.text;
	}

	private void UnRegisterEvents()
	{
		foreach (EventDelegate mEvents in mEventsList)
		{
			EventReceiver.UnregisterEvent(mEvents);
		}
		mEventsList.Clear();
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
	}

	protected virtual void Close(object param)
	{
		owner.DestroySelf();
	}

	protected virtual void GoToMainMenu(object param)
	{
		if (QAToolsManager.Instance != null)
		{
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_Layout.txt");
		}
	}

	/// <summary>
	/// Destroys every root UI child except this panel. It then deactivates every parentless
	/// GameObject except the three named config and sound objects.
	/// </summary>
	public void RemoveOriginalScene()
	{
		if (UIManager.Instance.root.children != null)
		{
			// Walking backward keeps the remaining indices valid if DestroySelf removes the child
			// from the list.
			for (int i = UIManager.Instance.root.children.Count - 1; i >= 0; i--)
			{
				if (UIManager.Instance.root.children[i] != owner)
				{
					UIManager.Instance.root.children[i].DestroySelf();
				}
			}
		}
		UnityEngine.Object[] array = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		foreach (UnityEngine.Object obj in array)
		{
			GameObject gameObject = (GameObject)obj;
			if (gameObject.transform.parent == null && gameObject.name != "_Config" && gameObject.name != "_SceneConfig" && gameObject.name != "_SoundManager")
			{
				Debug.Log("Game object = " + gameObject.name);
				gameObject.SetActiveRecursively(false);
			}
		}
	}

	/// <summary>
	/// Form for direct calls; the overload with an object parameter serves as the button callback.
	/// </summary>
	public void Close()
	{
		owner.DestroySelf();
	}
}
