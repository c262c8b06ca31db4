/*
 * Plays a footstep clip on the attached AudioSource while the object moves over nearby ground, and
 * stops it otherwise. Each FixedUpdate compares the current position with the one stored at the
 * end of the previous step. Movement over 0.01 units casts a ray down from one unit above the
 * object, four units long, against the player collision mask. A footstep counts when the player
 * isn't mounted and a non-trigger hit lies within 0.85 units vertically; otherwise, or when there
 * is no movement or no player controller, the source is stopped and its clip cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroFootStepController : MonoBehaviour {
    public List<AudioClip> audioSources = new List<AudioClip>();
    private Vector3 mPosition = Vector3.zero;

    private LayerMask colliderLayers = RaycastLayer.playerCollisionMask;

    private void FixedUpdate( ) {
        // A zero vector is treated as unset, so the first step stores the current position and
        // sees no movement.
        if ( mPosition == Vector3.zero ) {
            mPosition = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
        }

        if (PlayerController.Instance != null && Vector3.Distance(mPosition, gameObject.transform.position) > 0.01f) {
            RaycastHit[] hits = Physics.RaycastAll(gameObject.transform.position + Vector3.up, Vector3.down, 4, colliderLayers);
            var passed = false;

            if (!LDScriptManager.Instance.playerMounted) {
                foreach (RaycastHit hit in hits) {
                    if (!hit.collider.isTrigger) {
                        // Measured against the object's own height, e.g. a hit at y 0.2 with the
                        // object at y 1.0 gives 0.8 and counts as ground.
                        if (Mathf.Abs(hit.point.y - gameObject.transform.position.y) < 0.85f) {
                            passed = true;
                        }
                    }
                }
            }

            if (passed) {
                // A clip is only started when nothing is playing, so a running footstep isn't
                // restarted on every physics step.
                if (GetComponent<AudioSource>() != null && !GetComponent<AudioSource>().isPlaying) {
                    if ( GetComponent<AudioSource>().pitch != 1 ) {
                       GetComponent<AudioSource>().pitch = 1;
                    }
                    // The list must hold at least one clip; only the first one is ever played.
                    GetComponent<AudioSource>().clip = audioSources[0];
                    GetComponent<AudioSource>().Play();
                }
            }
            else {
                if (GetComponent<AudioSource>() != null) {
                    GetComponent<AudioSource>().Stop();
                    GetComponent<AudioSource>().clip = null;
                }
            }
        }
        else {
            if (GetComponent<AudioSource>() != null) {
                GetComponent<AudioSource>().Stop();
                GetComponent<AudioSource>().clip = null;
            }
        }

        // Stored last so the next step measures movement over a single physics step.
        mPosition = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
    }
}
