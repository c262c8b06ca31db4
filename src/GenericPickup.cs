/*
 * Calls the subclass's PickupObject when a collider on the layer named "Player" enters this
 * trigger; colliders on other layers are ignored.
 */
using UnityEngine;

public abstract class GenericPickup : MonoBehaviour {

	//============================================
	/// <summary>called when another collider enters in this trigger</summary>
	//============================================
	void OnTriggerEnter(Collider c)
	{
        if (c.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            PickupObject();
        }
	}

    protected abstract void PickupObject();

}
