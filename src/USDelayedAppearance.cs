using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows its widget, with a message, delay seconds after each friend added with AddFriend, and
/// brings root (the layout it belongs to) up with it.
/// </summary>

public class USDelayedAppearance : UIScript
{
	struct Pending
	{
		public float time;
		public UITextArea panel;
		public string message;
	}

	public float delay = 0f;
	public UIWidget root;

	List<Pending> mPending = new List<Pending>();

	/// <summary>
	/// Show message in panel delay seconds after time.
	/// </summary>

	public void AddFriend(float time, GSFOID pid, UITextArea panel, string message)
	{
		Pending p = new Pending();
		p.time = time;
		p.panel = panel;
		p.message = message;
		mPending.Add(p);
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		for (int i = 0; i < mPending.Count; ++i)
		{
			Pending p = mPending[i];
			if (Time.time < p.time + delay) continue;

			mPending.RemoveAt(i--);

			if (p.panel != null) p.panel.text = p.message;
			owner.visible = true;

			if (root != null)
			{
				root.visible = true;
				root.BringToFront();
			}
		}
	}
}
