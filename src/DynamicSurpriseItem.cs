/*
 * On start, switches on the object's LDSimpleTrigger, starts emission on child particle emitters
 * whose names contain "ActivatePart", and adds a GiftBoxItem to the "GiftBox" child.
 */
using UnityEngine;

class DynamicSurpriseItem : MonoBehaviour
{
    void Start()
    {
        LDSimpleTrigger trigger = GetComponent<LDSimpleTrigger>();
        trigger.triggerActive = true;
        ParticleEmitter[] parts = GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter p in parts)
        {
            if (p.name.Contains("ActivatePart"))
            {
                p.emit = true;
            }
        }
        Transform child = transform.FindChild("GiftBox");
        child.gameObject.AddComponent<GiftBoxItem>();
    }

}
