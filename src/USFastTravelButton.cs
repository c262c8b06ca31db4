/*
 * Button that travels from the home yard to a zone found by name, or from any zone back to the
 * home yard. The IsHomeZoneButton tag decides which of the two locations the button is shown in.
 */
using UnityEngine;

public class USFastTravelButton : UIScript
{
    bool  _homeZoneButton = false;

    EventDelegate mTweenEndEvent;

    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);
        // Example: a home-zone button (true) is visible only while currentZone is non-null; the
        // other kind is visible only while currentZone is null.
        owner.visible = ( ZoneManager.Instance.currentZone == null ) != _homeZoneButton;
    }
    
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        if (USNpcTeleport.Active)
        {
            return;
        }
        
        RewardSequenceAsyncManager.Instance.StopSequence();
        // While the RP tracker menu is showing, travel waits for the "RPTweenDone" notification.
        // The listener is removed before it is added, so repeated clicks still leave only one.
        if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.RPTracker))
        {
            NotificationService<bool>.RemoveListener("RPTweenDone", DoneTweening);
            NotificationService<bool>.AddListener("RPTweenDone", DoneTweening);
            if (!USRelationshipPanel.Instance.PanelClosing)
            {
                USRelationshipPanel.Instance.TogglePanelVisible();
            }
        }
        else
        {
            Travel();
        }

        base.OnMouseClick(key, pos);
    }

    public void DoneTweening(bool done)
    {
        // Removes itself so that travel happens once per notification.
        NotificationService<bool>.RemoveListener("RPTweenDone", DoneTweening);
        Travel();
    }
    public void Travel()
    {
        if (WindowManager.Instance.MiniMapVisible)
        {
            // Registers for the minimap's tween-end event before hiding the minimap; TweenComplete
            // unregisters it. Travel itself goes ahead without waiting.
            mTweenEndEvent = new EventDelegate();
            mTweenEndEvent.eventName = "MiniMapTweenEnd";
            mTweenEndEvent.callback = TweenComplete;
            EventReceiver.RegisterEvent(mTweenEndEvent);
            USUserToggleMinimap.HideMiniMap();
        }

        // No travel happens while a multiplayer session is running.
        if (!QuestManager.Instance.isMultiplayerRunning)
        {
            if (ZoneManager.Instance.currentZone == null)
            {
                if (ZoneManager.Instance != null)
                {
                    // Travels to the first zone in the dictionary whose name matches; if none
                    // matches, nothing happens.
                    foreach (GSFZone gsfZone in ZoneManager.Instance.ZoneDictionary.Values)
                    {
                        if (gsfZone.name == "Spring Bay")
                        {
                            ZoneManager.Instance.TravelToZone(gsfZone.oid, true);
                            break;
                        }
                    }
                }
            }
            else
            {
                ZoneManager.Instance.TravelToHomeYard(true);
            }
        }
    }

    public void TweenComplete(object param)
    {
        EventReceiver.UnregisterEvent(mTweenEndEvent);
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        if (node.TagIs("IsHomeZoneButton"))
        {
            _homeZoneButton = node.AsBool();
        }
    }
}
