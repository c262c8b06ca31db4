using System.Linq;
using UnityEngine;

/// <summary>
/// Scripted approach for coordinating scripts on etheria spells (ie it's not a general script used by level designers.)
/// </summary>
[AddComponentMenu("Scripts/LD/Attach To Player")]
public class AttachToPlayer : MonoBehaviour
{
    public const string cParticles = "VanityParticles";
    public string bone = string.Empty;
    public string endEvent = string.Empty;
    public string timeoutEvent = string.Empty;
    public string playerItemId = string.Empty;

    /// <summary>
    /// Scripted approach for attaching spells/vanitys to the player. (This isn't suppose to be a general script for level designers.)
    /// </summary>
    /// <param name="player"></param>
    /// <param name="path">To create spells/vanitys/etc.</param>
    /// <param name="playerItem"></param>
    /// <returns>True if the time count down utility is available.</returns>
    public bool Attach(GameObject player, string path, GSFPlayerItem playerItem, int timeLeft)
    {
        bool result = false;

        string tempBone = bone;
        //  SUPER HACK for etheria spell focus on player target.
        Transform parentTransform = player.transform;
        // The item is attached to the avatar root when no bone name is set.
        if (!string.IsNullOrEmpty(tempBone))
        {
            parentTransform = FindInChildren(parentTransform, tempBone);

            // Falls back to the bone name with the owner's player id appended, searched first
            // under the avatar and then across the whole scene.
            if (parentTransform == null && playerItem != null && playerItem.playerId != null)
            {
                // When in multiplayer, the focus player may have another controller attached.
                // So try this extra hack.
                tempBone += playerItem.playerId.ToLong();

                parentTransform = FindInChildren(player.transform, tempBone);

                // Check if it's from the scene
                if (parentTransform == null)
                {
                    GameObject go = GameObject.Find(tempBone);
                    if (go != null)
                    {
                        parentTransform = go.transform;
                    }
                }
            }
        }

        if (parentTransform != null)
        {
            int layer = RaycastLayer.Avatar;
            // Attaches a copy of this object, so the template itself stays unparented.
            GameObject rootParticle = GameObject.Instantiate(this.gameObject);
            rootParticle.name = cParticles;
            AttachToPlayer attaher = rootParticle.GetComponentInChildren<AttachToPlayer>();
            if (attaher != null)
            {
                // The copy records the item's id, which Detach later compares before removing
                // anything.
                attaher.playerItemId = playerItem != null ? playerItem.oid.ToString() : string.Empty;
            }

            TimerUpdater timeUpdater = rootParticle.GetComponentInChildren<TimerUpdater>();
            // A negative timeLeft means no countdown, and Attach then returns false.
            if (timeUpdater != null && timeLeft >= 0)
            {
                timeUpdater.timeLeft = timeLeft.ToString();
                result = true;
            }

            // Let the owner play its own animation
            if (player != PlayerController.Instance.gameObject && playerItem != null)
            {
                LDAnimation animation = rootParticle.GetComponentInChildren<LDAnimation>();
                if (animation != null)
                {
                    animation.animationObjectOwner = playerItem.playerId;
                    animation.stopPlayerForDuration = false;
                }
            }

            LDTransferableObject transfer = rootParticle.GetComponentInChildren<LDTransferableObject>();
            if (transfer != null)
            {
                // Transferable objects go on the Default layer. Everything else goes on the Avatar
                // layer and is hidden together with avatars, for example by AngleCamera.
                layer = RaycastLayer.Default;
                transfer.playerItemId = playerItem != null ? playerItem.oid : null;
            }

            foreach (Transform child in rootParticle.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = layer;
            }

            Transform transform = rootParticle.transform;
            // Parenting happens first, and the local reset after it makes the effect sit exactly
            // on the bone.
            transform.parent = parentTransform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
        else
        {
            Debugger.LogError("Bone " + tempBone + " not found on " + player.name);
        }

        return result;
    }

    public bool UpdateTime(int timeLeft)
    {
        bool result = false;

        // Utilize a count down in seconds script to update the time
        TimerUpdater updater = this.GetComponentInChildren<TimerUpdater>();
        if (updater != null)
        {
            updater.UpdateTime(timeLeft);
            result = true;
        }

        return result;
    }

    public void Detach(GSFOID origPlayerItemId)
    {
        // Check if the original item id matches with the attached item id.
        if (origPlayerItemId.ToString() == playerItemId)
        {
            // Check if timeout specific actions should be done
            if (!string.IsNullOrEmpty(timeoutEvent) && IsTimedOut())
            {
                TriggerScripts(timeoutEvent);
            }
                // Check if end specific actions should be done
            else if (!string.IsNullOrEmpty(endEvent))
            {
                TriggerScripts(endEvent);
            }
                // Just remove
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    private bool IsTimedOut()
    {
        bool result = false;

        // Check the time count down utility
        TimerUpdater timeUpdater = this.gameObject.GetComponentInChildren<TimerUpdater>();
        // Only the exact text "0" counts as timed out.
        if (timeUpdater != null && timeUpdater.timeLeft == "0")
        {
            result = true;
        }

        return result;
    }

    private void TriggerScripts(string eventName)
    {
        // Trigger all LDSimpleTrigger scripts with the correct event
        LDSimpleTrigger[] triggers = this.gameObject.GetComponentsInChildren<LDSimpleTrigger>(true);
        if (triggers != null)
        {
            foreach (var item in triggers)
            {
                if (item.triggerEvent == eventName)
                {
                    item.forcedTrigger = true;
                    item.TriggerScripts();
                }
            }
        }
    }

    /// <summary>
    /// Depth-first search that returns the first descendant with a matching name; the parent itself
    /// is never compared.
    /// </summary>
    private Transform FindInChildren(Transform parent, string name)
    {
        for (int i = 0; i < parent.GetChildCount(); i++)
        {
            Transform child = parent.GetChild(i);
            if (child != null && child.name == name)
            {
                return child;
            }

            child = FindInChildren(child, name);
            if (child != null)
            {
                return child;
            }
        }

        return null;
    }
}
