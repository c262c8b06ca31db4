/*
 * Restarts the minigame through MiniGameManager whenever this widget is clicked.
 */
using UnityEngine;

public class USRestartGame : UIScript
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        MiniGameManager.Instance.ReStartGame(null);
    }
}
