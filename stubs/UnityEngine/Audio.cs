// Stand-in for the game engine (UnityEngine): audio, plain. Sources store what is set and play nothing; clips have length 0.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool mPlaying;
		float mStartTime;
		float mTimeAtStart;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		/// <summary>Seconds into the clip: advances with Time.time while playing.</summary>
		public float time
		{
			get { return mPlaying ? mTimeAtStart + (Time.time - mStartTime) * pitch : mTimeAtStart; }
			set
			{
				mTimeAtStart = value;
				mStartTime = Time.time;
			}
		}

		/// <summary>Play makes it true; Stop or Pause make it false (a clip of length 0 is not cut short, to keep it plain).</summary>
		public bool isPlaying
		{
			get { return mPlaying && enabled; }
		}

		public void Play()
		{
			time = 0f;
			mPlaying = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void Stop()
		{
			mPlaying = false;
			mTimeAtStart = 0f;
		}

		public void Pause()
		{
			mTimeAtStart = time;
			mPlaying = false;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
	}
}
