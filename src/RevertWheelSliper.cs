/*
 * Restores the wheel friction through the WheelSliperScript on the same object. With a duration of
 * zero this happens at start, with a positive duration at end, and a negative duration restores in
 * neither.
 */
using UnityEngine;

public class RevertWheelSliper : LDScript
{
    public override void StartScript()
    {
        if (duration == 0f)
        {
            var ws = (WheelSliperScript) GetComponent(typeof (WheelSliperScript));
            ws.RestoreWheels();
        }
    }

    public override void EndScript()
    {
        if (duration > 0f)
        {
            var ws = (WheelSliperScript) GetComponent(typeof (WheelSliperScript));
            ws.RestoreWheels();
        }
    }
}
