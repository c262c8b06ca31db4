/*
 * Declares an empty RadialMenuProjection subtype and a world-object radial menu that binds its
 * add-to-inventory click event to AddToInventory.
 */
using UnityEngine;

public class RadialMenuProjection : SnapShotProjection {}

public class WorldObjectRadialMenu : RadialMenu
{
	const string mAddEventName = "AddToInventory: Click";
		
	public override void SetCallBacks()
	{
		AssignCallback(mAddEventName, AddToInventory);
	}
	
	void AddToInventory(object param)
	{
	}
}
