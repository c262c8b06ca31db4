/*
 * Keeps at most one NPCBaseScript tracked as active on an NPC and switches to defaultScript when a
 * script is deactivated.
 */
using UnityEngine;

public class NPCScriptController : MonoBehaviour
{
	public NPCBaseScript defaultScript;
	NPCBaseScript currentActiveScript;

	public void ActivateScript(NPCBaseScript script)
	{
		if (currentActiveScript != null)
		{
			currentActiveScript.Deactivate();
		}

		currentActiveScript = script;
		script.isActive = true;
		script.Activate();
	}

	public void DeactivateScript(NPCBaseScript script)
	{
		DeactivateScript(script, true);
	}

	/// <summary>
	/// Even when script is not the current one, activating the default replaces
	/// currentActiveScript.
	/// </summary>
	public void DeactivateScript(NPCBaseScript script, bool activateDefault)
	{
		if (currentActiveScript == script)
		{
			currentActiveScript = null;
		}
		script.isActive = false;
		script.Deactivate();
		if (activateDefault)
		{
			// The default is activated and stored as currentActiveScript, so the next
			// ActivateScript deactivates it.
			currentActiveScript = defaultScript;
			defaultScript.Activate();
		}
	}
}
