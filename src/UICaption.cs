using UnityEngine;

/// <summary>
/// Shows a line of caption text at the bottom of the screen for as long as it takes to read,
/// then calls the callback given to LoadLayout. The caption goes when the component does.
/// </summary>

public class UICaption : MonoBehaviour
{
	public delegate void DoneCaption();

	// Seconds a caption stays, plus a little per character
	const float cMinTime = 2f;
	const float cTimePerChar = 0.06f;

	public string text = string.Empty;

	UIFrame mFrame;
	DoneCaption mDone;
	float mEndTime;

	/// <summary>
	/// Put the caption on screen; done is called once it has been shown long enough.
	/// </summary>

	public void LoadLayout(DoneCaption done)
	{
		mDone = done;
		mEndTime = Time.time + cMinTime + cTimePerChar * (text != null ? text.Length : 0);

		if (UIManager.Instance == null || string.IsNullOrEmpty(text)) return;

		mFrame = UIManager.Instance.root.AddWidget<UIFrame>("Caption", false);
		mFrame.alwaysOnTop = true;
		mFrame.eventHandling = (uint)UIWidget.EventHandling.None;
		mFrame.region.SetLeft(0f, 0f);
		mFrame.region.SetRight(1f, 0f);
		mFrame.region.SetTop(1f, -80f);
		mFrame.region.SetBottom(1f, -20f);

		UITextArea label = mFrame.AddWidget<UITextArea>("Caption Text", false);
		label.alignment = TextAnchor.MiddleCenter;
		label.shadow = true;
		label.text = text;
	}

	void Update()
	{
		if (mDone != null && Time.time >= mEndTime)
		{
			DoneCaption done = mDone;
			mDone = null;
			done();
		}
	}

	void OnDestroy()
	{
		if (mFrame != null)
		{
			mFrame.DestroySelf();
			mFrame = null;
		}
	}
}
