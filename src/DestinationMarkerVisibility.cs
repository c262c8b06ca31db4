/*
 * Records in visible whether OnBecameVisible or OnBecameInvisible was called last, starting as
 * false until the first call.
 */
using UnityEngine;

internal class DestinationMarkerVisibility : ConditonalObjectScript
{
    private bool mVisible = false;
    
    public bool visible
    {
        get { return mVisible; }
    }
    
    public void OnBecameVisible()
    {
        mVisible = true;
    }
    
    public void OnBecameInvisible()
    {
        mVisible = false;
    }
}
