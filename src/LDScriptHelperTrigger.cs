/*
 * Does nothing on start or end; it exposes TriggerScript through a public method so that code
 * outside the LDScript hierarchy can fire a named script.
 */
using JetBrains.Annotations;

[UsedImplicitly]
public class LDScriptHelperTrigger : LDScript
{
    public override void StartScript()
    {
    }

    public override void EndScript()
    {   
    }

    public void TriggerScriptExternal(string script)
    {
        TriggerScript(script);
    }
}
