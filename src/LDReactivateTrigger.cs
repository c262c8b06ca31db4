/*
 * Re-arms one named LDSimpleTrigger on this object, or on gameObjectTriggerIsUnder when that is
 * set, and can move this object and its children to a named layer. Start records that object's
 * layer before any trigger changes it, so StartScript can give an OnClick trigger back a
 * raycastable layer after firing moved it to IgnoreRaycast, as LDRandomTrigger does. EndScript
 * only passes control to nextScript.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Reactivate Trigger")]
public class LDReactivateTrigger : LDScript
{
	public string		triggerName;
	public string		triggerLayer;
	public GameObject	gameObjectTriggerIsUnder;
	private LDSimpleTrigger[] ldsts;
    private int rememberedLayer;
	
	void Start()
	{
		if(gameObjectTriggerIsUnder != null)
		{
            rememberedLayer = gameObjectTriggerIsUnder.layer;
		}
		else
		{
            rememberedLayer = gameObject.layer;
		}
		
	}
	
    public override void StartScript()
    {
		if(!gameObjectTriggerIsUnder)
		{
       		ldsts = gameObject.GetComponents<LDSimpleTrigger>();
		}
		else
		{
			ldsts = gameObjectTriggerIsUnder.GetComponents<LDSimpleTrigger>();
		}
        LDSimpleTrigger targetLdst = null;
        // The first trigger whose scriptName matches wins; with no match, only the layer step
        // below runs.
        foreach (LDSimpleTrigger ldst in ldsts)
        {
            if (ldst.scriptName == triggerName)
            {
                targetLdst = ldst;
                break;
            }
        }

        if (targetLdst != null)
        {
            targetLdst.triggerActive = true;
            if (targetLdst.eventType == LDSimpleTrigger.EventType.OnClick)
                targetLdst.gameObject.layer = rememberedLayer;
        }
		
		if (!string.IsNullOrEmpty(triggerLayer))
		{
			int layer = LayerMask.NameToLayer(triggerLayer);
			// NameToLayer gives -1 for an unknown name, so a misspelled layer name changes
			// nothing.
			if (layer >= 0)
			{
				// This walks this component's own object, not gameObjectTriggerIsUnder, and
				// includes the object itself; inactive children are skipped by the default
				// GetComponentsInChildren.
				Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
				foreach (Transform trans in transforms)
				{
					trans.gameObject.layer = layer;
				}
			}
		}

    }

    public override void EndScript()
    {
        goToNextScript();
    }
}
