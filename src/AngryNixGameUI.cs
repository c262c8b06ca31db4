using UnityEngine;

/// Angry Nix Game User Interface
public class AngryNixGameUI : BaseMiniGameUI
{
    // Intro Window name
    private const string mIntroWindowName = "Instructions";
    // Intro Window Instruction text
    private const string mIntroWindowTextName = "Body";
    // Intro Window Caption text
    private const string mIntroWindowCaptionName = "Header Text";

    // Intro Window widget
    private UIWidget mIntroWindow;
    // Intro caption UITextArea
    private UITextArea mCaptionText;
    // Intro info UITextArea
    private UITextArea mIntroText;
    // In-Game background music AudioSource
    private AudioSource mBGM;

    /// <summary>
    /// Initializes UI with Layout and Skin given name, For loading Angry Nix In-Game and Intro Screen.
    /// </summary>
    /// <param name="layoutName">Layout name.</param>
    /// <param name="skinName">Skin name.</param>
    /// <param name="rootNameOfLayout">Root name of layout.</param>
    /// <param name="playerName">Name string of the player agent in this game .</param>
    public AngryNixGameUI(string layoutName, string skinName, string rootNameOfLayout, string playerName) : base(layoutName, skinName, rootNameOfLayout, playerName) {
        // create background music audio source under MiniGame Object, so that the audio volume will be controlled by mini-game audio controller
        mBGM = MiniGameManager.Instance.FindMiniGameObject().AddComponent<AudioSource>();
    }

    /// <summary>
    /// Intialize Angry Nix Game's UIs
    /// </summary>
     protected override bool OnInit()
    {
        // Base setup runs first, before the lookups on rootWidget below.
        base.OnInit();

        //************* micro AngryNix UI *************//
        {
            string widgetName = "microangrynix";
            // This widget is only looked up and hidden, but it must exist or initialisation fails.
            UIWidget w = rootWidget.FindWidget(widgetName, true);
            if (w == null)
            {
                Debug.LogError("ERROR! UI Loading " + widgetName);
                // Returning at the first missing widget leaves later fields null and the music
                // unstarted.
                return false;
            }
            w.visible = false;
        }

        // Initialize Instruction Window
        {
            string widgetName = mIntroWindowName;
            mIntroWindow = rootWidget.FindWidget(widgetName, true);
            if (mIntroWindow == null)
            {
                Debug.LogError("ERROR! UI Loading " + widgetName);
                return false;
            }
        }

        // Initialize Instruction text Window
        {
            string widgetName = mIntroWindowTextName;
            // as yields null when the widget exists but is not a UITextArea, so that also fails
            // loading.
            mIntroText = rootWidget.FindWidget(widgetName, true) as UITextArea;
            if (mIntroText == null)
            {
                Debug.LogError("ERROR! UI Loading " + widgetName);
                return false;
            }
        }

        // Initialize Instruction Caption text Window
        {
            string widgetName = mIntroWindowCaptionName;
            mCaptionText = rootWidget.FindWidget(widgetName, true) as UITextArea;
            if (mCaptionText == null)
            {
                Debug.LogError("ERROR! UI Loading " + widgetName);
                return false;
            }
        }

        // Add looping background music
        PlayAudioClip("BGM_mini_games_egg_drop_main", mBGM, true);

        // Success only when all four widgets were found and the looping music was started.
        return true;
    }

    /// <summary>
    /// Display the current in-Game UI
    /// \deprecated No longer used anymore.
    /// </summary>
    public override void ShowAll(bool visible)
    {
    }

    /// <summary>
    /// Raises the application win game event.
    ///
    /// Called after player wins current game (additional UI is added here if game is won)
    /// </summary>
    public override void OnWinGame()
    {
        base.OnWinGame();
    }

    /// <summary>
    /// Raises the application end game event.
    ///
    /// Called after player chooses not to restart the game
    /// </summary>
    public override void OnEndGame()
    {
        base.OnEndGame();
    }

    /// <summary>
    /// Called when game is exited
    /// Unloads all the UIs
    /// </summary>
    public override void OnUnload()
    {
        base.OnUnload();
    }

    /// <summary>
    /// Called when player chooses to restart the game (win/lose/end)
    /// </summary>
    public override void OnRestartGame()
    {
        base.OnRestartGame();
    }

    /// <summary>
    /// Processes a key press (or mouse click)
    /// </summary>
    private bool OnMouseClick(KeyCode key, Vector2 pos)
    {
        // Always returns true, whatever key or position is passed.
        return true;
    }
}
