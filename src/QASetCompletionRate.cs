/*
 * Shows and edits the shared completion rate held by QASettings.
 */
using UnityEngine;

public class QASetCompletionRate : QAToolsUI {

	bool mInitialized = false;

	public override void PrepareCallBacks ()
	{
		AssignCallback("SetCompletionRate", SetCompletionRate);
	}
	public override void OnUpdate (bool dimensionsChanged)
	{
		// The field is filled once, on the first update where the widget exists, so later typing
		// is not overwritten.
		if (mInitialized == false)
		{
			UIEditableArea textField = owner.FindWidget("InputCompletionRate") as UIEditableArea;
			if (textField != null)
			{
				textField.text = QASettings.Instance.completionRate.ToString();
				mInitialized = true;
			}
		}	
	}
	void SetCompletionRate(object param)
	{
		string str = GrabInput("InputCompletionRate");
		// Empty input sets the rate to 0.
		float completionRate = string.IsNullOrEmpty(str) ? 0.0f : float.Parse(str);

		QASettings.Instance.completionRate = completionRate;
	}
}
