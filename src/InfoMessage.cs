using UnityEngine;

// Implements an information based message dialog box
public class InfoMessage : MessageDialog
{
    public InfoMessage()
    {
    }

    /// <summary>
    /// Information dialogs have no buttons to wire, so nothing is configured after loading.
    /// </summary>
    public override void OnDisplayed()
    {
    }
}
