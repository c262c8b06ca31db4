/*
 * Optional player movement values; each nullable field stays null until it is given a value.
 */
using System;
using Object = UnityEngine.Object;

public class PlayerControllerState
{
    public float? jumpConstant;
    public UnityEngine.Vector3? gravity;
    public float? playerMass;
    public float? jumpForwardSpeed;
    public float? runSpeed;
}
