using UnityEngine;

public class AngryNixGameMiniGame : BaseMiniGame
{
    private const string LAYOUT_NAME = "UI/Layouts/microAngryNix_layout.txt";
    private const string SKIN_NAME = "UI/Skins/microAngryNix_texture.txt";
    private const string ROOT_NAME = "root uiwidget microAngryNix_layout";
    private const string PLAYER_NAME = "Player";

    /// <summary>
    /// Non-null only between EnterGame and ExitGame, which is why every forwarder checks it.
    /// </summary>
    private AngryNixGameUI mAngryNixGameUI;

    public override void OnFixedUpdate()
    {
    }

    public override void OnUpdate()
    {
        if (mAngryNixGameUI != null)
        {
            mAngryNixGameUI.OnUpdate();
        }
    }

    public override void OnLateUpdate()
    {
    }

    public override void OnOnGUI()
    {
    }
    /// Called when game is entered, creates the game's UI
    public override void EnterGame(params object[] args)
    {
        // Each call builds a fresh UI whose constructor adds another AudioSource.
        mAngryNixGameUI = new AngryNixGameUI(LAYOUT_NAME, SKIN_NAME, ROOT_NAME, PLAYER_NAME);
    }
    /// \deprecated No longer used anymore
    public override void StartGame(params object[] args)
    {
    }
    /// Called when player chooses to restart the game (win/lose/end)
    public override void ReStartGame(params object[] args)
    {
        if (mAngryNixGameUI != null)
        {
            mAngryNixGameUI.OnRestartGame();
        }
    }
    /// \deprecated No longer used anymore
    public override void GetPoint(params object[] args)
    {
    }
    /// Called when player wins the game
    public override void WinGame(params object[] args)
    {
        if (mAngryNixGameUI != null)
        {
            mAngryNixGameUI.OnWinGame();
        }
    }
    /// \deprecated No longer used anymore
    public override void TieGame(params object[] args)
    {
    }
    /// \deprecated No longer used anymore
    public override void LoseGame(params object[] args)
    {
    }
    /// Called after player chooses not to restart the game
    public override void EndGame(params object[] args)
    {
        if (mAngryNixGameUI != null)
        {
            mAngryNixGameUI.OnEndGame();
        }
    }
    /// Called when game is exited
    public override void ExitGame(params object[] args)
    {
        if (mAngryNixGameUI != null)
        {
            mAngryNixGameUI.OnUnload();
            // Cleared after unloading so later callbacks do nothing and a second ExitGame cannot
            // unload twice.
            mAngryNixGameUI = null;
        }
    }
    public override void CallAnyFunc(params object[] args)
    {
    }
}
