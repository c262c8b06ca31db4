/*
 * Catches falling egg-drop objects with this trigger. Anything carrying EggScript gets a particle
 * effect copied from the mini-game object and a sound on the parent PlayerScript's bucket audio
 * source, then is destroyed. Rotten ones add one to misses; good ones call Pick on a
 * TaskCollectableItem if present.
 */
using UnityEngine;
using System.Collections;

public class EggCollider : MonoBehaviour 
{

	private PlayerScript mMyPlayerScript;
	
	// Use this for initialization
	void Awake () 
	{		
		// This object must be a child of the PlayerScript object; a missing one is only logged.
		mMyPlayerScript = this.transform.parent.GetComponent<PlayerScript>();
		
		if (mMyPlayerScript == null) 
		{
			Debug.LogError("EggCollider: PlayerScript not found");
		}
	}
	void  OnTriggerEnter (Collider theCollision)
	{
		
		GameObject tObj = theCollision.gameObject;
		
		if (tObj.GetComponent<EggScript>() == null) 
		{
			return;
		}
		
		AudioClip tClip;
		
		if (tObj.GetComponent<EggScript>().IsRotten)
		{
			mMyPlayerScript.misses++;						
			PlayEffect("Particle_EggDrop_CatchDecoy", tObj.transform);
			
			//SFX comes from the BGM controller instead of an asset bundle.
			tClip = SoundManager.Instance.GetActiveMusicController().GetMiniGameClip("SFX_mini_game_egg_drop_catching_wrong_object");
			
			SoundManager.Instance.PlayOnDifferentAudioSource(tClip, SoundManager.VolumeSource.Sounds, mMyPlayerScript.bucketAudio, false);
		}
		else
		{				
			PlayEffect("Particle_EggDrop_CatchObject", tObj.transform);
			//SFX comes from the BGM controller instead of an asset bundle.
			tClip = SoundManager.Instance.GetActiveMusicController().GetMiniGameClip("SFX_mini_game_egg_drop_catching_positive");
		
			SoundManager.Instance.PlayOnDifferentAudioSource(tClip, SoundManager.VolumeSource.Sounds, mMyPlayerScript.bucketAudio, false);
			
			TaskCollectableItem tCI = tObj.GetComponent<TaskCollectableItem>();
			if(null != tCI)
			{
				tCI.Pick();
			}
		}
		
		GameObject.Destroy(tObj);
	}
	
	private void PlayEffect(string effectName, Transform fallingObject)
	{
		// Effect templates are children of the mini-game object, found by name; an unknown name
		// skips the effect but not the sound or the destroy.
		Transform tEffect = MiniGameManager.Instance.FindMiniGameObject().transform.FindChild(effectName);
		if(tEffect == null)
		{
			return;
		}
		
		GameObject tGo = GameObject.Instantiate(tEffect.gameObject, fallingObject.position, Quaternion.identity);
		
		foreach(ParticleEmitter tEmitter in tGo.transform.GetComponentsInChildren<ParticleEmitter>())
		{
			tEmitter.emit = true;
		}			

		// The string overload passes tGo as WaitForEffect's argument; each copy is destroyed one
		// second later.
		StartCoroutine("WaitForEffect", tGo);
	}
	
	private IEnumerator WaitForEffect(GameObject go)
	{
		yield return new WaitForSeconds(1.0f);
		
		GameObject.Destroy(go);
	}
}
