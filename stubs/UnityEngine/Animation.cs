// Stand-in for the game engine (UnityEngine): legacy animation, plain. States keep time from Time.time; clips without curves have length 0, so a clip played once is over at once.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public enum AnimationPlayMode
	{
		Stop = 0,
		Queue = 1,
		Mix = 2
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1,
		BasedOnClipBounds = 2,
		BasedOnUserBounds = 3
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	/// <summary>A curve of keys, evaluated with cubic Hermite interpolation between their tangents (clamped outside the keys).</summary>
	public class AnimationCurve
	{
		readonly List<Keyframe> mKeys;

		public AnimationCurve(params Keyframe[] keys)
		{
			mKeys = new List<Keyframe>(keys);
			mKeys.Sort((a, b) => a.time.CompareTo(b.time));
		}

		public int length { get { return mKeys.Count; } }

		public float Evaluate(float time)
		{
			int n = mKeys.Count;
			if (n == 0)
				return 0f;
			if (n == 1 || time <= mKeys[0].time)
				return mKeys[0].value;
			if (time >= mKeys[n - 1].time)
				return mKeys[n - 1].value;
			int i = 1;
			while (mKeys[i].time < time)
				i++;
			Keyframe a = mKeys[i - 1], b = mKeys[i];
			float dt = b.time - a.time;
			if (dt <= 0f)
				return b.value;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}

		/// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

	}

	/// <summary>A clip holds no curves here: its length is 0.</summary>
	public sealed class AnimationClip : Object
	{
		public float length { get { return 0f; } }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		float mStartTime;
		float mTimeAtStart;
		bool mEnabled;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		internal Animation owner { get; private set; }
		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float weight { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		WrapMode EffectiveWrap
		{
			get
			{
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
				return mode == WrapMode.Default ? WrapMode.Once : mode;
			}
		}

		internal bool Loops
		{
			get
			{
				WrapMode mode = EffectiveWrap;
				return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever;
			}
		}

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (value && !mEnabled)
					time = mTimeAtStart;
				mEnabled = value;
			}
		}

		/// <summary>Seconds into the clip: advances with Time.time and the speed while enabled.</summary>
		public float time
		{
			get { return mEnabled ? mTimeAtStart + (Time.time - mStartTime) * speed : mTimeAtStart; }
			set
			{
				mTimeAtStart = value;
				mStartTime = Time.time;
			}
		}

		/// <summary>Enabled and not yet past its end (a looping state plays until stopped).</summary>
		internal bool Playing
		{
			get { return mEnabled && (Loops || time < length); }
		}

	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> mStates = new List<AnimationState>();
		readonly List<string> mQueue = new List<string>();
		AnimationClip mClip;

		public AnimationClip clip
		{
			get { return mClip; }
			set
			{
				mClip = value;
				if (value != null && this[value.name] == null)
					AddClip(value, value.name);
			}
		}

		public WrapMode wrapMode { get; set; }
		public bool playAutomatically { get; set; } = true;
		public AnimationCullingType cullingType { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in mStates)
					if (state.name == name)
						return state;
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(mStates).GetEnumerator();
		}

		public int GetClipCount()
		{
			return mStates.Count;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
				return;
			AnimationState old = this[newName];
			if (old != null)
				mStates.Remove(old);
			mStates.Add(new AnimationState(this, clip, newName));
		}

		public void RemoveClip(string clipName)
		{
			mStates.RemoveAll(s => s.name == clipName);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		/// <summary>Starts the state; false when there is no clip of that name.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState other in mStates)
				if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
					other.enabled = false;
			mQueue.Clear();
			state.time = 0f;
			state.weight = 1f;
			state.enabled = true;
			return true;
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			return mClip != null && Play(mClip.name, mode);
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(string animation, AnimationPlayMode mode)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		/// <summary>No blending over time here: the fade is immediate.</summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// fadeLength is ignored here and the weight jumps to targetWeight at once, unlike Unity,
		/// which moves the weight there over fadeLength seconds.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null)
				return;
			if (!state.enabled)
			{
				state.time = 0f;
				state.enabled = true;
			}
			state.weight = targetWeight;
		}

		public void Blend(string animation, float targetWeight)
		{
			Blend(animation, targetWeight, 0.3f);
		}

		/// <summary>Plays the clip after the others are done; with clips over at once, that is now unless a looping clip plays.</summary>
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null)
				return null;
			if (queue == QueueMode.PlayNow || !isPlaying)
				Play(animation, mode);
			else
				mQueue.Add(animation);
			// Returns the named state itself, unlike Unity, which queues a copy of the state and
			// returns that copy.
			return state;
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			return PlayQueued(animation, queue, PlayMode.StopSameLayer);
		}

		public AnimationState PlayQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public void Stop()
		{
			foreach (AnimationState state in mStates)
				state.enabled = false;
			mQueue.Clear();
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
				state.enabled = false;
		}

		public void Rewind()
		{
			foreach (AnimationState state in mStates)
				state.time = 0f;
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which applies the animations' current state to the
		/// object at once.
		/// </summary>
		public void Sample()
		{
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which syncs the playback speed of the animations in
		/// that layer.
		/// </summary>
		public void SyncLayer(int layer)
		{
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.Playing;
		}

		/// <summary>True while any state plays; when the playing ones are over, the next queued clip starts.</summary>
		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in mStates)
					if (state.Playing)
						return true;
				// Queued clips start only when isPlaying is read, for example by PlayQueued,
				// unlike Unity, which advances the queue itself each frame.
				while (mQueue.Count > 0)
				{
					string next = mQueue[0];
					mQueue.RemoveAt(0);
					AnimationState state = this[next];
					if (state != null)
					{
						state.time = 0f;
						state.weight = 1f;
						state.enabled = true;
						if (state.Playing)
							return true;
					}
				}
				return false;
			}
		}
	}
}
