/*
 * Gives a Unity component a spawn-point setter and a simple timed sound queue. Assigning
 * spawnPoint copies the point's position and rotation onto the object's local transform and adds
 * the object to the point's attachedObjects. A subclass calls InitializeSound to add the
 * AudioSource, queues entries with EnqueueSound, and calls PlayEnqueuedSound repeatedly. Each call
 * plays at most one due entry, and each new clip stops whatever was playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseNixController : MonoBehaviour 
{
	protected SpawnPoint mSpawnPoint;
	public SpawnPoint spawnPoint
	{
		get
		{
			return mSpawnPoint;
		}
		set
		{
			mSpawnPoint = value;
			gameObject.transform.localPosition = mSpawnPoint.position;
			gameObject.transform.localRotation = mSpawnPoint.rotation;
			mSpawnPoint.attachedObjects.Add(gameObject);
		}
	}
	private AudioSource mAudioSource;
	private Queue<SoundData> mSoundQueue = new Queue<BaseNixController.SoundData>();
	
	/// <summary>
	/// Returns 0 when gameObj is null or has no clip with that name, so callers can use the result
	/// directly as a wait time.
	/// </summary>
	protected float GetAnimationLength(GameObject gameObj, string name)
	{
		float length = 0.0f;
		if (gameObj != null)
		{
			AnimationClip clip = gameObj.GetComponent<Animation>().GetClip(name);
			if (clip != null) 
			{
				length = clip.length;
			}
		}
		return length;
	}
	
	protected void InitializeSound()
	{
		if(mAudioSource == null)
		{
			mAudioSource = gameObject.AddComponent<AudioSource>();
		}
	}
	
	protected void EnqueueSound(string name, bool loop, float time)
	{
		mSoundQueue.Enqueue(new SoundData(name, loop, time));
	}
	
	/// <summary>
	/// Only the head of the queue is checked. A later entry with an earlier time still waits behind
	/// it, and an entry is removed only once Time.time is strictly past its mTime.
	/// </summary>
	protected void PlayEnqueuedSound()
	{
		if(mSoundQueue.Count > 0)
		{
			SoundData data = mSoundQueue.Peek();
			if(Time.time > data.mTime)
			{
				mSoundQueue.Dequeue();
				this.PlaySound(data.mName, data.mLoop);
			}
		}
	}
	
	protected void PlaySound(string name, bool loop = false)
	{
		AudioClip audioClip = SoundManager.Instance.GetClip(name);
		if(audioClip != null)
		{
			PlayClip(audioClip, loop);
		}
		else
		{
			Debugger.LogForLD("BaseNixController: PlaySound: Clip " + name + " not found");
		}
	}
	
	protected void ClearSoundQueue()
	{
		mSoundQueue.Clear();
	}
	
	/// <summary>
	/// Does nothing until InitializeSound has created mAudioSource. The volume is read from
	/// SoundManager on every play, so a volume change applies from the next clip.
	/// </summary>
	private void PlayClip(object audioClip, bool loop)
	{
		if(mAudioSource != null && audioClip != null && audioClip is AudioClip)
		{
			AudioClip clip = (AudioClip)audioClip;
			mAudioSource.Stop();
			mAudioSource.volume = SoundManager.Instance.soundVolume;
			mAudioSource.clip = clip;
			mAudioSource.loop = loop;
			mAudioSource.Play();
		}
	}
	
	private struct SoundData
	{
		public string mName;
		public bool mLoop;
		public float mTime;
		
		public SoundData(string name, bool loop, float time)
		{
			mName = name;
			mLoop = loop;
			mTime = time;
		}
	}
}
