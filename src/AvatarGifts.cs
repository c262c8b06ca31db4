using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialog that shows the items that came with a pet or a purchase, by their icons,
/// until its OK button closes it. Like NameAvatar, it drives the open layout through events
/// prefixed with the source.
/// </summary>
public class AvatarGifts
{
	public delegate void OnClose();

	private string mSource;
	private OnClose mOnClose;
	private EventDelegate mOkEvent;

	public AvatarGifts(string source, List<GSFPlayerItem> gifts, OnClose onClose)
	{
		mSource = source;
		mOnClose = onClose;

		mOkEvent = new EventDelegate();
		mOkEvent.eventName = "GiftsButtonPressed: Click";
		mOkEvent.callback = OnOkButtonPressed;
		EventReceiver.RegisterEvent(mOkEvent);

		EventReceiver.TriggerEvent(mSource + "ShowAvatarGifts", true);

		if (gifts != null)
		{
			for (int i = 0; i < gifts.Count; ++i)
			{
				GSFPlayerItem gift = gifts[i];
				if (gift == null)
				{
					continue;
				}
				if (gift.icon != null)
				{
					DownloadManager.LoadAsset(gift.icon, OnIconLoaded, typeof(Texture2D), i);
				}
			}
		}
	}

	public void CloseDialogue()
	{
		if (mOkEvent != null)
		{
			EventReceiver.UnregisterEvent(mOkEvent);
			mOkEvent = null;
		}
		EventReceiver.TriggerEvent(mSource + "ShowAvatarGifts", false);
	}

	private void OnIconLoaded(string path, object obj, object param)
	{
		if (obj is Texture2D)
		{
			EventReceiver.TriggerEvent("GiftImage" + (int)param, obj as Texture2D);
		}
	}

	private void OnOkButtonPressed(object param)
	{
		CloseDialogue();
		if (mOnClose != null)
		{
			mOnClose();
		}
	}
}
