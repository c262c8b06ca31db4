/*
 * Sends xpValue as the XP bar width when the script starts.
 */
using UnityEngine;

public class UpdateIntroXP : LDScript 
{
	public int xpValue = 0;
	
	public override void StartScript() 
	{
		EventReceiver.TriggerEvent("SetXPBarWidth", xpValue);
	}

	public override void EndScript() { }
}
