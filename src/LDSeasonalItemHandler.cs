/*
 * Registers itself with SeasonalGamesManager under its step number and type each time it is
 * enabled, and asks that manager to activate the item when its script starts while active.
 * SetActive changes that flag through a coroutine and broadcasts the new state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LDSeasonalItemHandler : LDScript {
	[AddComponentMenu("Scripts/LD/LD Seasonal Item Handler")]
	public int stepNumber;
	public string type;
	
	private bool mActive = true;

    public void SetActive(bool active)
    {
        StartCoroutine(UpdateState(active));
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SeasonalGamesManager.Instance.SetHandler(stepNumber, type, this, true);
    }

    public override void StartScript()
	{
        if(mActive){
            SeasonalGamesManager.Instance.ActivateItem(stepNumber, type);
        }
    }
	
	public override void EndScript()
	{}

    IEnumerator UpdateState(bool active)
    {
        // The change waits until end of frame, so a StartScript call later in the same frame still
        // sees the old flag.
        yield return new WaitForEndOfFrame();
        mActive = active;
        if (mActive)
        {
            // For type "Lamp" and step 3, the key is "LampOn3", or "LampOff3" below.
            NotificationService<bool>.Notify(type + "On" + stepNumber, true);
        }
        else
        {
            NotificationService<bool>.Notify(type + "Off" + stepNumber, true);
        }
    }
}
