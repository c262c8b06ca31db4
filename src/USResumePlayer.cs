using System;
using System.Linq;
using UnityEngine;

public class USResumePlayer : UIScript
{
	/// <summary>
	/// Clicking this widget resumes without forcing, so an open storefront keeps the game paused.
	/// </summary>
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		ResumePlayerCheckParent(false);

        // While the task menu is open, the job frame's close button loses this script after one
        // click, so a later click on it does not resume play a second time.
        if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Task))
        {
            UIFrame f = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout") as UIFrame;
            if (f != null)
            {
                UIButton c = f.FindWidget("CloseBTN") as UIButton;
                if (c != null)
                {
                    c.RemoveScript<USResumePlayer>();
                }
            }
        }
	}

    /// <summary>
    /// Unpause game is not forced and does NOT close the currently open minigame / UI component.
    /// </summary>
	public static void ResumePlayer()
	{
		ResumePlayer(false);
	}

    /// <summary>
    /// Opportunity to pass the <paramref name="isForced"/> variable to allow the closing of the
    /// currently open UI component.  This should only be passed as True by the respective Close
    /// functions in the specific classes/components.
    /// </summary>
    /// <param name="isForced"></param>
	public static void ResumePlayer(bool isForced)
	{
		// A fresh instance has no owner, so the widget-ancestry check below is skipped for these
		// static calls.
		USResumePlayer instance = new USResumePlayer();
		instance.ResumePlayerCheckParent(isForced);

	}

    /// <summary>
    /// Closes the currently open UI component.  Should be called only by the respective Close functions.
    /// </summary>
    /// <param name="isForced"></param>
    public void ResumePlayerCheckParent(bool isForced)
    {
        // While a storefront has a controller, only a forced call may unpause.
        if (USNPCStoreManager.Instance.NPCController != null && !isForced)
        {
            // Prevents storefronts from un-pausing unless directed to via a call to ResumePlayer() with the isForced param
            return;
        }

        // Is this being called from within a storefront UI component?  If so...
        if (isForced)
        {
            // unpause and exit.
            PlayerController.isPaused = false;
            PlayerController.IsUIPaused = false;
            MiniGameManager.Instance.UnpauseGame();
            return;
        }

        // Walk up to the nearest frame whose name contains "root" or "Layout", or to the topmost
        // widget. While the NPC shop menu is visible, only widgets under the store frame may
        // resume play.
        if (owner != null)
        {
            UIWidget parent = this.owner;
            while (parent.parent != null && (!(parent is UIFrame) || (!parent.name.Contains("root") && !parent.name.Contains("Layout"))))
            {
                if (parent.parent != null)
                {
                    parent = parent.parent;
                }
            }

            if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.NPCShop))
            {
                if (!parent.name.Contains("NPCStore"))
                {
                    return;
                }
            }
        }

        // With a micro game present, play resumes only when it is closing or has not disabled the
        // player; otherwise it stays paused.
        GameObject minigame = GameObject.Find("microGame");
        if (minigame != null)
        {
            MicroGameBehaviour mgb = minigame.GetComponent<MicroGameBehaviour>();
            if (mgb != null)
            {
                if (mgb.isClosing || !mgb.playerDisabled)
                {
                    PlayerController.isPaused = false;
                    PlayerController.IsUIPaused = false;
                    MiniGameManager.Instance.UnpauseGame();
                }
            }
        }
        else
        {
            PlayerController.isPaused = false;
            // A multiplayer quest that awaits this player's choice keeps the UI pause, so its
            // countdown does not run.
            if (!ShouldPlayerRemainPaused())
            {
                PlayerController.IsUIPaused = false;
            }
            if (MiniGameManager.Instance.FindMiniGameCamera() == null)
            {
                MiniGameManager.Instance.PausedByButton = false;
            }
            if (AvatarManager.Instance.activeAvatarObject != null)
            {
                CharacterAnimations characterAnim = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();
                if (characterAnim != null)
                {
                    characterAnim.StopEmoteAnimation();
                }
            }
            MiniGameManager.Instance.UnpauseGame();

        }

        // Reached on every unforced path that does not return early, including a micro game that
        // stays paused.
        TaskGUI.isStopped = false;
    }

    /// <summary>
    /// True only when the active multiplayer quest lists the local player as AWAITING_CHOICE.
    /// </summary>
    private bool ShouldPlayerRemainPaused()
    {
        // Check for Survey Quest state AWAITING_CHOICE to prevent counting down
        MultiplayerQuest mpQuest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
        if (mpQuest != null && mpQuest.participants.ContainsKey(ClientManager.Instance.player.oid))
        {
            QuestParticipant participant = mpQuest.participants[ClientManager.Instance.player.oid];
            if (participant.participantState == ParticipantState.AWAITING_CHOICE)
            {
                return true;
            }
        }

        return false;
    }

}
