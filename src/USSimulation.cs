/*
 * A login button variant that enables the test zone before validating the login.
 */
using UnityEngine;

public class USSimulation : USLogin
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        GameSettings.goTestZone = true;
        ValidateLogin();
    }
}
