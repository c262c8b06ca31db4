using UnityEngine;

/// <summary>
/// Splash effect of a water surface: whatever enters its trigger collider makes the particles
/// burst at the point it came in.
/// </summary>
public class WaterParticles : MonoBehaviour
{
	public ParticleSystem particles;

	void OnTriggerEnter(Collider other)
	{
		if (particles == null)
		{
			return;
		}
		Vector3 position = other.transform.position;
		particles.transform.position = new Vector3(position.x, particles.transform.position.y, position.z);
		particles.Play();
	}
}
