/*
 * Opens one popup per call when the data reports content, and tears it down when the popup signals
 * that it has closed.
 */
using UnityEngine;

public class PopupController : MonoBehaviour
{
	private static PopupController mInstance = null;
	public static PopupController Instance { get { return mInstance; } }

	private void Awake()
	{
		mInstance = this;
	}

	private AwardItemData mData;

	private PopupUIAction mAction;

	public void PopupUI(PopupUIData data)
	{
		if (data.HasData())
		{
			PopupUIAction action = gameObject.AddComponent<PopupUIAction>();
			this.mAction = action;
			action.UIData = data;
			// The lambda captures this action, so each popup destroys its own UI and component.
			action.RegistCallback(() => CloseDialogCallback(action));
			action.LoadUI();
		}
	}

	private void CloseDialogCallback(PopupUIAction action)
	{
		action.DestoryUI();
		Destroy(action);
	}
}
