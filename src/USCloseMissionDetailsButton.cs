using System;
using UnityEngine;
using KeyCode = UnityEngine.KeyCode;

/// <summary>
/// Closes the mission details HUD and can then run a tutorial script named by its type name.
/// </summary>
public class USCloseMissionDetailsButton : USCloseButton
{
    public GSFOID mission;
    public string script = string.Empty;

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);
        HUDManager.Instance.ToggleMissionDetailsHUD(false);
        
        // If a script is set, we call the 'script' and pass in the mission oid 
        // we clicked on
        Type type = System.Type.GetType(script);
        if (type != null)
        {
            TutorialBase scriptObject = Activator.CreateInstance(type) as TutorialBase;
            if (scriptObject != null)
            {
                scriptObject.Start(mission);
            }
        }
    }
}
