/*
 * Acts as a trigger plane under the play area. When a non-rotten egg reaches it, it adds a miss to
 * PlayerScript and plays an effect and a sound on the bucket's audio source. A rotten one only
 * shows a drop effect. Either way the object is destroyed. The PlayerScript reference is found
 * only after the spawner's maximum loading time and is null before that.
 */
using System.Collections;
using UnityEngine;

public class PlaneCollider : MonoBehaviour
{
    private PlayerScript mMyPlayerScript;

    private void Awake()
    {
        // The lookup waits SpawnerScript.cMaxSceneLoadingTime (8 s) so the player object exists
        // first.
        StartCoroutine(Wait());
    }

    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(SpawnerScript.cMaxSceneLoadingTime);
        mMyPlayerScript = MiniGameManager.Instance.FindMiniGameObject().GetComponentInChildren<PlayerScript>();

        if (null == mMyPlayerScript)
        {
            Debug.LogError("PlaneCollider: PlayerScript not found");
        }
    }

    private void OnTriggerEnter(Collider theCollision)
    {
        GameObject fallingObject = theCollision.gameObject;
        // Colliders without EggScript are ignored and are not destroyed.
        if (null == fallingObject.GetComponent<EggScript>())
        {
            return;
        }

        if (false == fallingObject.GetComponent<EggScript>().IsRotten)
        {
            // This is the only place a miss is counted. EggdropGameUI reads the count every frame.
            mMyPlayerScript.misses++;
            PlayEffect("Particle_EggDrop_CatchDecoy", fallingObject.transform);
            AudioClip clip = SoundManager.Instance.GetActiveMusicController().GetMiniGameClip("SFX_mini_game_egg_drop_catching_wrong_object");
            SoundManager.Instance.PlayOnDifferentAudioSource(clip, SoundManager.VolumeSource.Sounds, mMyPlayerScript.bucketAudio, false);
        }
        else
        {
            PlayEffect("Particle_EggDrop_DropObject", fallingObject.transform);
        }

        Destroy(fallingObject);          
    }

    private void PlayEffect(string effectName, Transform fallingObject)
    {
        // Effect templates are children of the mini-game object, found by name. If one is missing,
        // no effect plays.
        Transform effect = MiniGameManager.Instance.FindMiniGameObject().transform.FindChild(effectName);

        if (null == effect)
        {
            return;
        }

        GameObject particle = Instantiate(effect.gameObject, fallingObject.position, Quaternion.identity);
        foreach (ParticleEmitter child in (particle.transform).GetComponentsInChildren<ParticleEmitter>())
        {
            child.emit = true;
        }

        // Each spawned effect is destroyed one second later.
        StartCoroutine("WaitForEffect", particle);
    }

    private IEnumerator WaitForEffect(GameObject go)
    {
        yield return new WaitForSeconds(1f);
        Destroy(go);
    }
}
