/*
 * Turns this object's particle emitter on at start and off again two seconds later.
 */
using System.Collections;

using UnityEngine;

public class LvlUpParticleEmit01 : MonoBehaviour
{
	private IEnumerator Start()
	{
		this.GetComponent<ParticleEmitter>().emit = true;
		yield return new WaitForSeconds(2f);
		this.GetComponent<ParticleEmitter>().emit = false;
	}
}
