/*
 * Click handler for journal shortcut buttons: on left-button release it runs the action picked by
 * the shortcut field, and only GoHome, CloseJournal and CloseCard have actions here.
 */
using UnityEngine;

class USJournalShortcut : UIScript
{
    public enum Shortcut
    {
        None,
        GoHome,
        DressZing,
        SwitchZing,
        CloseJournal,
        CloseCard,
        SendGiftNPC,
        VisitNPC,
    };
    public Shortcut shortcut;

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        // Acts only on release of the left button; presses and other keys return early.
        if (isDown || key != KeyCode.Mouse0)
        {
            return;
        }

        switch (shortcut)
        {
            case Shortcut.GoHome:
                GoHome();
                break;

            case Shortcut.CloseJournal:
                CloseJournal();
                break;

            case Shortcut.CloseCard:
                CloseCard();
                break;
        }
    }

    public void CloseJournal()
    {
        JournalManager.Instance.Close(false);
    }

    public void GoHome()
    {
        if (ZoneManager.Instance != null)
        {
            // Travels to the home yard only when no player home is set; the journal closes either
            // way.
            if (ZoneManager.Instance.playerHome == null)
            {
                ZoneManager.Instance.TravelToHomeYard(true);
            }           
        }

        JournalManager.Instance.Close();
    }

    public void CloseCard()
    {
        JournalCardsManager.Instance.Close(false);
    }
}
