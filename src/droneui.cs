/*
 * Shows the drone's spoken messages one at a time and triggers them as the robot nears the ray
 * dispenser. A new message opens the panel through a tween. When the tween ends, the audio starts,
 * and after a short wait the text appears. The text stays up for the clip's length, or for the
 * last known duration if there is no clip. Messages that arrive while one is showing wait in
 * paired queues. They then follow directly, or the panel closes and reopens when the queue is
 * empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DroneUI : MonoBehaviour
{
	public RayDispenser rayDispenser;
	public MechaNix robot;

	/// <summary>
	/// Starts at 5 seconds, and each message with a clip replaces it with that clip's length.
	/// </summary>
	float totalDroneMessageTime = 5;
	/// <summary>
	/// A value of 0 means no text timer is running; Update uses this as the off state.
	/// </summary>
	float startDroneMessageTime;

	float totalWaitMessageTime = 0.5f;
	float startWaitMessageTime;

	bool mDroneDistanceMsg1;
	bool mDroneDistanceMsg2;
	bool mDroneDistanceMsg3;
    /// <summary>
    /// Stays Vector3.zero until SetRobotPosition is called, and all distance progress is measured
    /// against it.
    /// </summary>
    Vector3 mDroneInitialPosition;

    public void SetRobotPosition(Vector3 position)
    {
        this.mDroneInitialPosition = position;
    }

	string mAudio;

	bool mMessageStarted;

	/// <summary>
	/// Message and audio queues are always enqueued and dequeued together, so their entries stay
	/// paired.
	/// </summary>
	Queue<string> mQueuedMsgs = new Queue<string>();
	Queue<string> mQueuedAudio = new Queue<string>();

	public void SendDroneMessage(string message, string audio)
	{

		if (mMessageStarted)
		{
			mQueuedMsgs.Enqueue(message);
			mQueuedAudio.Enqueue(audio);
			return;
		}
		this.mAudio = audio;

		mMessageStarted = true;
		HUDManager.Instance.SendDroneMessage(message);

		HUDManager.Instance.SetDroneTextAreaVisible(false);

		AudioClip clip = SoundManager.Instance.GetClip(audio);
		if(clip != null)
			totalDroneMessageTime = clip.length;
		
		// DoneSendDroneMessage continues the sequence once the open tween reports it is complete.
		NotificationService<string>.AddListener("OnTweenComplete", DoneSendDroneMessage);
		EventReceiver.TriggerEvent("ToggleDroneMessage: Click", null);
	}

	/// <summary>
	/// Used only when one message times out and another is queued. The panel is already open, so
	/// text, timer and audio change at once, without a tween.
	/// </summary>
	void SendDroneNewMessage(string message, string audio)
	{
		HUDManager.Instance.SendDroneMessage(message);
		startWaitMessageTime = 0;
		startDroneMessageTime = Time.time;

		AudioClip clip = SoundManager.Instance.GetClip(audio);
		if (clip != null)
			totalDroneMessageTime = clip.length;

		HUDManager.Instance.SetDroneTextAreaVisible(true);

		if(clip != null)
			SoundManager.Instance.Play(clip, SoundManager.VolumeSource.Dialogue, false);
		
	}

	/// <summary>
	/// It listens to every tween completion and ignores those not named ToggleDroneMessage. It
	/// unsubscribes itself so that the later close tween does not restart the audio.
	/// </summary>
	void DoneSendDroneMessage(string eventName)
	{
		if (eventName != "ToggleDroneMessage")
			return;
		NotificationService<string>.RemoveListener("OnTweenComplete", DoneSendDroneMessage);
		startWaitMessageTime = Time.time;
		AudioClip clip = SoundManager.Instance.GetClip(mAudio);
		if (clip != null)
			SoundManager.Instance.Play(clip, SoundManager.VolumeSource.Dialogue, false);
	}

	void DoneCloseDroneMessage(string eventName)
	{
		if (eventName != "ToggleDroneMessage")
			return;
		NotificationService<string>.RemoveListener("OnTweenComplete", DoneCloseDroneMessage);
		mMessageStarted = false;
		// A message queued after the close began is sent now, which reopens the panel.
		if(mQueuedMsgs.Count > 0)
			SendDroneMessage(mQueuedMsgs.Dequeue(), mQueuedAudio.Dequeue());
	}

	void Update()
	{
		float initialDistanceClose = Vector3.Distance(this.mDroneInitialPosition, rayDispenser.transform.position);
		float currentDistanceClose = Vector3.Distance(robot.transform.position, rayDispenser.transform.position);
		// Fraction of the starting distance already covered. For example, a start of 100 and a
		// current distance of 40 give (100-40)/100 = 0.6.
		float percent = (initialDistanceClose - currentDistanceClose) / initialDistanceClose;
		// Because of the else-if chain, at most one message fires per frame. A jump straight to
		// 0.6 sends the first message now and the middle one on the next frame.
		if (!mDroneDistanceMsg1 && percent >= 0.05f)
		{
			mDroneDistanceMsg1 = true;
			SendDroneMessage(Localization.Instance.Get("LOC_DRONE_INITIAL"), "i_dont_want_to_alarm");
		}
		else if (!mDroneDistanceMsg2 && percent >= 0.5f)
		{
			mDroneDistanceMsg2 = true;
			SendDroneMessage(Localization.Instance.Get("LOC_DRONE_MIDDLE"), "the_mechanix_is_halfway");
		}
		else if (!mDroneDistanceMsg3 && percent >= 0.85f)
		{
			mDroneDistanceMsg3 = true;
			SendDroneMessage(Localization.Instance.Get("LOC_DRONE_FINAL"), "the_mechanix_is_extremely");
		}
		if (startDroneMessageTime > 0 && Time.time - startDroneMessageTime > totalDroneMessageTime)
		{
			if (mQueuedMsgs.Count > 0)
			{
				SendDroneNewMessage(mQueuedMsgs.Dequeue(), mQueuedAudio.Dequeue());
			}
			else
			{
				startDroneMessageTime = 0;
				HUDManager.Instance.SetDroneTextAreaVisible(false);
				NotificationService<string>.AddListener("OnTweenComplete", DoneCloseDroneMessage);
				EventReceiver.TriggerEvent("ToggleDroneMessage: Click", null);
			}
		}
		// After the 0.5 second wait that follows the open tween, the text is shown and its display
		// timer starts.
		if (startWaitMessageTime > 0 && Time.time - startWaitMessageTime > totalWaitMessageTime)
		{
			startWaitMessageTime = 0;
			startDroneMessageTime = Time.time;
			HUDManager.Instance.SetDroneTextAreaVisible(true);
		}
	}
}
