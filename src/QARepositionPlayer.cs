/*
 * Moves the player to the x, y and z typed into three fields when "MovePlayer" fires.
 */
using UnityEngine;

public class QARepositionPlayer : QAToolsUI 
{
    public override void PrepareCallBacks()
    {
        AssignCallback("MovePlayer", MovePlayer);
    }
    
    private void MovePlayer(object param)
    {
        string text = string.Empty;
        
        text = GrabInput("InputX");
        // A blank field counts as 0; non-numeric text makes float.Parse throw before the player
        // moves.
        float x = string.IsNullOrEmpty(text) ? 0.0f : float.Parse(text);

        text = GrabInput("InputY");
        float y = string.IsNullOrEmpty(text) ? 0.0f : float.Parse(text);

        text = GrabInput("InputZ");
        float z = string.IsNullOrEmpty(text) ? 0.0f : float.Parse(text);
        
        if(PlayerController.Instance != null)
            PlayerController.Instance.position = new Vector3(x, y, z);
    }
}
