using UnityEngine;

/// <summary>
/// Starts each animation under this object at a random point of its clip, so that copies of one
/// object do not move in step.
/// </summary>
public class RandomizeAnimations : MonoBehaviour
{
	protected void Start()
	{
		foreach (Animation animation in GetComponentsInChildren<Animation>())
		{
			AnimationClip clip = animation.clip;
			if (clip == null)
			{
				continue;
			}
			animation.Play(clip.name);
			animation[clip.name].time = Random.value * clip.length;
		}
	}
}
