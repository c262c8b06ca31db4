/*
 * Removes its GameObject at Awake on any platform not listed in acceptedPlatforms.
 */
using UnityEngine;

public class USDestroyByPlatform : MonoBehaviour {

    public RuntimePlatform[] acceptedPlatforms;

    // Use this for initialization
    void Awake ()
    {
         bool isAccepted = false;
         foreach(RuntimePlatform rp in acceptedPlatforms)
         {
             if(rp == Application.platform)
                 isAccepted = true;
         }
         
         // With an empty acceptedPlatforms array nothing matches, so the object is destroyed on
         // every platform.
         if(!isAccepted)
             Destroy(this.gameObject);
     }
	

}
