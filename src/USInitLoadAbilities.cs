/*
 * Raises the ability filter click event for its owner during initialization.
 */
using UnityEngine;

public class USInitLoadAbilities : UIScript {

	public override void OnInit ()
	{
		base.OnInit ();
		
		EventReceiver.TriggerEvent("AbilityFilter: Click", owner );
	}
}
