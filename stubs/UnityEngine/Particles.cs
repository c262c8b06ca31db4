// Stand-in for the game engine (UnityEngine): particles, plain. Emitters and systems store what is set; no particle is simulated.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public Vector3 rndVelocity { get; set; }
	}

	public class ParticleRenderer : Renderer
	{
	}

	public sealed class ParticleAnimator : Component
	{
		public Vector3 force { get; set; }
		public float damping { get; set; } = 1f;
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get; private set; }
		public float time { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>Moves the system's time on (nothing else is simulated).</summary>
		public void Simulate(float t)
		{
			time += t;
		}
	}
}
