/*
 * Counts collectibles: Awake reports one more to collect and StartScript one more collected, both
 * to ancestor handlers.
 */
using UnityEngine;

public class CollectObject : LDScript {
    
    void Awake()
    {
        SendMessageUpwards("IncrementTotalCollect");
    }
    
    public override void StartScript()
    {
    	SendMessageUpwards("IncrementCurrentCollect");
    }
    
    public override void EndScript()
	{
	}
}
