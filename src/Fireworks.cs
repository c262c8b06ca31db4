/*
 * Turns emission on or off for every ParticleEmitter under this object, and starts with emission
 * off.
 */
using UnityEngine;

public class Fireworks : MonoBehaviour
{

  private ParticleEmitter[] particles;

  void Awake()
  {
    particles = GetComponentsInChildren<ParticleEmitter>();
    DisplayFireworks(false);
  }

  public void DisplayFireworks(bool display)
  {
    foreach (ParticleEmitter particle in particles)
    {
      particle.emit = display;
    }
  }
}
