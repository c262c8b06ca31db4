/*
 * Runs the particle emitter for four seconds after the object starts, then stops emission.
 */
using System.Collections;

using UnityEngine;

public class LvlUpParticleEmit03 : MonoBehaviour
{
	private IEnumerator Start()
	{
		this.GetComponent<ParticleEmitter>().emit = true;
		yield return new WaitForSeconds(4f);
		this.GetComponent<ParticleEmitter>().emit = false;
	}
}
