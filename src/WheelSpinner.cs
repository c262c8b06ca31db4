/*
 * Turns the wheel to a random slot when SpinWheel is notified, slowing to a stop frame by frame,
 * clicking every slot passed, and notifies WheelStopped with the one-based slot. It holds the
 * sounds it was given for the length of the spin.
 */
using System;
using UnityEngine;

public class WheelSpinner : MonoBehaviour
{
	private const int cNumSlots = 10;
	private const int cNumRotations = 2;
	private int mTargetSlot;
	private float mAngle;
	private float mSoundAngle;
	private float mTargetAngle;
	private float mAngleDiff;
	private bool mSpinning;
	private WheelGameUIManager.WheelSounds mWheelSounds;
	private float mSoundVolume = 1;

	private void Start()
	{
		NotificationService<WheelGameUIManager.WheelSounds>.AddListener("SpinWheel", SpinWheel);
	}

	private void OnDestroy()
	{
		NotificationService<WheelGameUIManager.WheelSounds>.RemoveListener("SpinWheel", SpinWheel);
	}

	private void FixedUpdate()
	{
		if (mSpinning)
		{
			// Speed falls with the square root of the share of the turn still to go: 10 degrees
			// per step at first, about 7.07 at half way, never below 0.5.
			float delta = 10 * Mathf.Sqrt((mTargetAngle - mAngle) / mAngleDiff);

			mAngle += Mathf.Max(delta, 0.5f);

			// Clicks every 36 degrees, switching volume between 1 and 0.6.
			if (mWheelSounds.click != null && mWheelSounds.click.GetComponent<AudioSource>() != null && (mAngle - mSoundAngle) >= 360 / cNumSlots)
			{
				mSoundAngle = mAngle;
				mWheelSounds.click.GetComponent<AudioSource>().volume = mSoundVolume * SoundManager.Instance.soundVolume;
				mWheelSounds.click.GetComponent<AudioSource>().Play();
				mSoundVolume = 1.6f - mSoundVolume;
			}

			if (mAngle >= mTargetAngle)
			{
				// Snaps to the exact target so the wheel never overshoots.
				mTargetAngle = mAngle;
				mSpinning = false;

				if (mWheelSounds.spin != null && mWheelSounds.spin.GetComponent<AudioSource>() != null)
				{
					mWheelSounds.spin.GetComponent<AudioSource>().Stop();
				}

				NotificationService<int>.Notify("WheelStopped", mTargetSlot + 1);
			}

			Vector3 vector = gameObject.transform.rotation.eulerAngles;

			vector.z = mAngle;
			gameObject.transform.rotation = Quaternion.Euler(vector);
		}
	}

	private void SpinWheel(WheelGameUIManager.WheelSounds sounds)
	{
		mTargetSlot = UnityEngine.Random.Range(0, cNumSlots);
		// Full turns plus a half-turn offset, less 36 degrees per slot; for example, slot 3
		// targets 1152 degrees.
		mTargetAngle = 1080 - mTargetSlot * 360.0f / 10.0f + 180.0f;
		mAngle = gameObject.transform.rotation.eulerAngles.z;
		mAngleDiff = mTargetAngle - mAngle;
		mSoundAngle = mAngle;
		mSpinning = true;
		mWheelSounds = sounds;

		if (mWheelSounds.start != null && mWheelSounds.start.GetComponent<AudioSource>() != null)
		{
			mWheelSounds.start.GetComponent<AudioSource>().volume = SoundManager.Instance.soundVolume;
			mWheelSounds.start.GetComponent<AudioSource>().Play();
		}

		if (mWheelSounds.spin != null && mWheelSounds.spin.GetComponent<AudioSource>() != null)
		{
			mWheelSounds.spin.GetComponent<AudioSource>().volume = SoundManager.Instance.soundVolume;
			mWheelSounds.spin.GetComponent<AudioSource>().loop = true;
			mWheelSounds.spin.GetComponent<AudioSource>().Play();
		}
	}
}
