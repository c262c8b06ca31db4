/*
 * Keeps the particle emitter off for one second after start, then emits for two seconds before
 * stopping.
 */
using System.Collections;

using UnityEngine;

public class LvlUpParticleEmit02 : MonoBehaviour
{
	private IEnumerator Start()
	{
		this.GetComponent<ParticleEmitter>().emit = false;
		yield return new WaitForSeconds(1f);
		this.GetComponent<ParticleEmitter>().emit = true;
		yield return new WaitForSeconds(2f);
		this.GetComponent<ParticleEmitter>().emit = false;
	}
}
