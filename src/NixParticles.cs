/*
 * Short burst effect. Play turns emission on for every child legacy ParticleEmitter, and a
 * coroutine switches it off half a second later. Calling Play again before then starts a second
 * coroutine, and the earlier one still switches emission off at its own half-second mark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NixParticles : MonoBehaviour {
	ParticleEmitter[] emitters;
	
	void Awake() {
		emitters = GetComponentsInChildren<ParticleEmitter>();
	}
	
	public void Play() {
		foreach(ParticleEmitter emitter in emitters) {
			emitter.emit = true;
		}
		StartCoroutine(WaitAndDisable());
	}
	
	private IEnumerator WaitAndDisable() {
		yield return new WaitForSeconds(0.5f);
		foreach(ParticleEmitter emitter in emitters) {
			emitter.emit = false;
		}
	}
}
