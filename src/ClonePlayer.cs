/*
 * On the player's first entry into this trigger, the player's rigidbody is halted and made
 * kinematic, an empty object is placed at the parent's origin turned 180 degrees, and a delayed
 * restore is scheduled. After mTriggerDelay seconds the rigidbody is freed, the player is moved to
 * an offset from the parent and the empty object is destroyed, which clears mIsHit so the trigger
 * can fire again.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Misc/Clone Player")]
public class ClonePlayer : MonoBehaviour
{
    public Vector3 mPos = Vector3.zero;
    public float mTriggerDelay = 2.0f;

    private bool mIsHit = false;
    private GameObject mClonedPlayer = null;

    void OnTriggerEnter(Collider obj)
    {
        if (obj.gameObject == PlayerController.Instance.gameObject && mIsHit == false)
        {
            // Set before anything else, so further entries during the delay are ignored until
            // DestroyClone clears it.
            mIsHit = true;
            CreateClone();
            StartCoroutine(TimeDelay(mTriggerDelay, "Destroy"));

            mClonedPlayer = new GameObject(PlayerController.Instance.gameObject.name);
            mClonedPlayer.name = "Cloned PLayer";
            if (PlayerController.Instance.gameObject.GetComponent<Rigidbody>() != null)
            {
                PlayerController.Instance.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                PlayerController.Instance.gameObject.GetComponent<Rigidbody>().isKinematic = true;
            }
            mClonedPlayer.transform.parent = gameObject.transform.parent;
            mClonedPlayer.transform.localPosition = Vector3.zero;
            mClonedPlayer.transform.localRotation = Quaternion.Euler(0, 180, 0);
            // Searched by name across the scene; its local pose is reset so the model sits at its
            // parent's origin.
            GameObject player = GameObject.Find("_Player");
            if (player != null)
            {
                player.transform.localPosition = Vector3.zero;
                player.transform.localRotation = Quaternion.identity;
            }
            else
            {
                Debug.LogWarning("Can't find the player model inside the player");
            }
        }
    }

    void CreateClone()
    {
    }

    IEnumerator TimeDelay(float time, string action)
    {
        yield return new WaitForSeconds(time);
        switch (action)
        {
            case "Destroy":
                RestoreClone();
                break;
        }
    }

    void RestoreClone()
    {
        if (PlayerController.Instance != null)
        {
            if (PlayerController.Instance.GetComponent<Rigidbody>() != null)
            {
                PlayerController.Instance.GetComponent<Rigidbody>().isKinematic = false;
            }
            // mPos is in the parent's frame: a parent at (10,0,0) yawed 90 degrees with mPos
            // (0,0,1) gives (11,0,0).
            PlayerController.Instance.gameObject.transform.position = gameObject.transform.parent.position + (gameObject.transform.parent.rotation * mPos);
            PlayerController.Instance.gameObject.active = true;

        }
        DestroyClone();
    }

    void DestroyClone()
    {
        if (mClonedPlayer != null)
        {
            Destroy(mClonedPlayer);
            mClonedPlayer = null;
            mIsHit = false;
        }
    }
}
