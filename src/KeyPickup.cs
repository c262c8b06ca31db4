using UnityEngine;

public class KeyPickup : GenericPickup, IItem {



    //============================================
    /// <summary>Public variables, to be set from the editor</summary>
    //============================================

    //must be an object that will be destroyed on level change
    public Transform keyPickupEffect;
    public Key keyReference;


    //============================================
    /// <summary>methods</summary>
    //============================================

    /** 
     *  Pickup effect, sound, colliderdisable etc. 
    */
    protected override void PickupObject()
    {
        // Spawned before Destroy, while this transform is still valid.
        Instantiate(keyPickupEffect, transform.position, transform.rotation);

        // A new ItemManager<Key> is created for each pickup, and keyReference is added to it.
        ItemManager<Key> manager = new ItemManager<Key>();
        manager.AddElement(keyReference);

        // Removing the pickup keeps it from being collected again.
        Destroy(gameObject);
    }








    //============================================
    /// <summary>Interface Methods</summary>
    //============================================
    private int id;

    public void SetIdentifier(int id)
    {
        this.id = id;
    }

    public int GetIdentifier()
    {
        return id;
    }



}
