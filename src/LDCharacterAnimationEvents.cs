/*
 * Maps character animation events to lists of level-script names and triggers every name for an
 * event in list order. StartScript does nothing and EndScript advances the chain.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/LD/LD Char Anim Event")]
public class LDCharacterAnimationEvents : LDScript
{
	public List<string> idleScriptNames = new List<string>();
	public List<string> jumpScriptNames = new List<string>();
	public List<string> landScriptNames = new List<string>();
	public List<string> moveScriptNames = new List<string>();
	
	public override void StartScript()
	{
		
	}
	
	public override void EndScript()
	{
		goToNextScript();
	}
	
	/// <summary>
	/// Each name is passed to TriggerScript; duplicates in a list trigger that script more than
	/// once.
	/// </summary>
	private void OnCharAnimEvent(CharAnimEvent eType)
	{
		switch(eType)
		{
			case CharAnimEvent.Idle: foreach(string idle in idleScriptNames) {TriggerScript(idle);}
				break;
			case CharAnimEvent.Jump: foreach(string jump in jumpScriptNames) {TriggerScript(jump);}
				break;
			case CharAnimEvent.Land: foreach(string land in landScriptNames) {TriggerScript(land);}
				break;
			case CharAnimEvent.Move: foreach(string move in moveScriptNames) {TriggerScript(move);}
				break;		
			// Event values without a list trigger nothing.
			default:
				break;
		}
	}
}
