/*
 * Runs a card-ordering microgame in which the player swaps neighbouring cards until their row
 * matches a shuffled target row. Awake loads the layout, and its callback LayoutLoaded builds both
 * five-item rows, fills the icons and wires the exit and swap buttons. On each update, OnUpdate
 * turns the widget under the mouse into hoverButton, a 1-based swap-button number, and highlights
 * the two cards that button would exchange. A click runs MicrogameAction, which reads that same
 * hoverButton, swaps the two entries in userSequence and, on a full match, posts the win message
 * and destroys the game.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SequenceSwapGame : MicroGameBehaviour
{
    #region variables
    /// <summary>
    /// Target row, shown on the static icons; after LayoutLoaded it holds five face names.
    /// </summary>
    public List<string> sequence;

    /// <summary>
    /// Player's row, shown on the swapping icons; it starts as a shuffle of sequence that differs
    /// from it.
    /// </summary>
    public List<string> userSequence;

    /// <summary>
    /// 1-based number of the swap button under the mouse, or -1; swap button k exchanges cards k
    /// and k+1, i.e. list indices k-1 and k.
    /// </summary>
    private int hoverButton = -1;
    #endregion

    #region Unity Functions
    private void Awake()
    {
        winMessage = "WinSequenceSwapGame";
        loseMessage = "LoseSequenceSwapGame";
        // A configured layout with a non-empty URL takes precedence; otherwise the built-in
        // swapping layout path is loaded.
        if (Layouts != null && Layouts.Count > 0 && !string.IsNullOrEmpty(Layouts[0].fullUrl))
        {
            DownloadManager.LoadAsset(Layouts[0], LayoutLoaded, typeof(TreeNode), null, true, false);
        }
        else
        {
            DownloadManager.LoadAsset("UI/Layouts/Task/MicroSwapping_Layout.txt", LayoutLoaded, typeof(TreeNode), null, true);
        }
    }
    #endregion

    #region Implementation
    public void SetConfiguration(IMicrogameConfiguration pconfig)
    {

    }

    protected override void OnUpdate()
    {
        // Cleared every frame so a click only acts on a button hovered during the current frame.
        hoverButton = -1;
        // set up swapping button
        if (UIManager.Instance.mouseHoverWidget != null)
        {
            // "Swap Icon" also contains "Swap ", but its last character is not a digit, so the
            // parse fails and hoverButton stays -1.
            if (UIManager.Instance.mouseHoverWidget.name.Contains("Swap "))
            {
                int parsedButton;
                // Only the final character is parsed, so button numbers are single digits: "Swap
                // 3" gives 3.
                if (int.TryParse(UIManager.Instance.widgetUnderMouse.name.Substring(UIManager.Instance.widgetUnderMouse.name.Count() - 1), out parsedButton))
                {
                    hoverButton = parsedButton;
                }
            }
        }
        
        if (hoverButton > 0)
        {
            UISubPicture p1 = microgameWidget.FindWidget("Card " + hoverButton) as UISubPicture;
            p1.SetFace("Icon Card_Highlight_" + hoverButton, true);
            UISubPicture p2 = microgameWidget.FindWidget("Card " + (hoverButton + 1)) as UISubPicture;
            p2.SetFace("Icon Card_Highlight_" + (hoverButton + 1), true);
            UIWidget button = microgameWidget.FindWidget("Swap " + hoverButton);

            UISubPicture highlight = microgameWidget.FindWidget("Swap Icon") as UISubPicture;
            highlight.skin = UIManager.Instance.GetSkin("UI/Skins/MicroSwapping_Texture");
            highlight.SetFace("Icon Cursor", true);
            // Places the cursor 23 units below the hovered button along y, reusing the shared
            // "Swap Icon" widget.
            highlight.position = new Vector2(button.position.x, button.position.y + 23);
        }
        else
        {
            UISubPicture p = microgameWidget.FindWidget("Swap Icon") as UISubPicture;
            p.SetFace(string.Empty, true);
        }
        // SWAP button reset
        for (int i = 1; i < sequence.Count() + 1; i++)
        {
            // Resets every card except the two highlighted ones; with hoverButton -1 all cards
            // 1..Count go back to normal faces.
            if (i != hoverButton && i != hoverButton + 1)
            {
                UISubPicture p = microgameWidget.FindWidget("Card " + i) as UISubPicture;
                p.SetFace("Icon Card_Normal_" + i, true);
            }
        }
        
    }

    private List<string> Shuffle(List<string> list)
    {
        // Fisher–Yates shuffle in place: each step swaps position i with a random index in 0..i,
        // and the same list instance is returned.
        System.Random rnd = new System.Random();
        for (var i = list.Count - 1; i >= 0; i--)
        {
            int number = rnd.Next(i + 1);
            string icon = list[number];
            list[number] = list[i];
            list[i] = icon;
        }
        return list;
    }

    public void LayoutLoaded(string path, System.Object treeNode, System.Object windowType)
    {
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        microgameWidget = UIManager.Instance.root.FindWidget("root uiwidget MicroSwapping_Layout");
        AdjustToCenter();
        
        UIButton exitButton = microgameWidget.FindWidget("Exit Button") as UIButton;
        exitButton.AddScript<USEvent>().OnMouseClickEvent = (
            (UIWidget widget) =>
            {
                CloseMG();
            }
        );
        
        sequence = new List<string>();
        userSequence = new List<string>();
        // Takes the names of the first half of the fruit skin's faces as candidate items.
        for (int i = 0; i < UIManager.Instance.GetSkin("UI/Skins/IconsFruits_Texture").faces.Count / 2; i++)
        {
            sequence.Add(UIManager.Instance.GetSkin("UI/Skins/IconsFruits_Texture").faces[i].name);
        }
        sequence = Shuffle(sequence);
        // Keeps the first five after shuffling; RemoveRange throws if fewer than five candidates
        // exist, so the skin needs at least ten faces.
        sequence.RemoveRange(5, sequence.Count - 5);
        userSequence.AddRange(sequence);
        userSequence = Shuffle(userSequence);
        // Reshuffles until the player's row differs from the target, so the game never starts
        // already won.
        while (sequence.SequenceEqual(userSequence))
        {
            userSequence = Shuffle(userSequence);
        }

        for (int i = 0; i < sequence.Count; i++)
        {
            UISubPicture iconScript = microgameWidget.FindWidget("Static Icon " + (i + 1)) as UISubPicture;
            iconScript.SetFace(sequence[i], true);
            iconScript = microgameWidget.FindWidget("Swapping Icon " + (i + 1)) as UISubPicture;
            iconScript.SetFace(userSequence[i], true);
        }

        // Wires "Swap 1" to "Swap 4" for five cards; every handler calls MicrogameAction, which
        // relies on hoverButton to know which pair to swap.
        for (int i = 1; i < sequence.Count; i++)
        {
            UIWidget temp = microgameWidget.FindWidget("Swap " + i);
            temp.AddScript<USEvent>().OnMouseClickEvent = ((UIWidget widget) =>
            {
                MicrogameAction();
            });
        }
    }

    private void MicrogameAction()
    {
        // With hoverButton 2, indices 1 and 2 are exchanged, and "Swapping Icon 2" and "Swapping
        // Icon 3" are redrawn.
        string tempString = userSequence[hoverButton];
        userSequence[hoverButton] = userSequence[hoverButton - 1];
        userSequence[hoverButton - 1] = tempString;
        UISubPicture iconScript = microgameWidget.FindWidget("Swapping Icon " + (hoverButton)) as UISubPicture;
        iconScript.SetFace(userSequence[hoverButton - 1], true);
        iconScript = microgameWidget.FindWidget("Swapping Icon " + (hoverButton+1)) as UISubPicture;
        iconScript.SetFace(userSequence[hoverButton], true);

        if (sequence.SequenceEqual(userSequence))
        {
            NotificationService<string>.Notify(winMessage, null, NotificationMode.DONT_REQUIRE_LISTENER);
            microgameWidget.DestroySelf();
            // The won game's update, still ahead in this frame, would look up the cards just removed.
            enabled = false;
            UnityEngine.Object.Destroy(gameObject);
        }
    }
    #endregion
}
