/*
 * Registers a fall-off platform for the multiplayer area and ends the queued step at once. When
 * the platform's respawn callback fires, it shows teleport smoke and empties the player's
 * backpack. It also subscribes to "DoneTeleporting" before starting the smoke. That handler
 * unsubscribes itself, so each respawn handles one notification. It then removes rainbow mount
 * trails and sends a move update to other clients.
 */
using UnityEngine;

public class MultiPlayerRespawn : QueueableObject
{
    public override void Begin()
    {
        RespawnPlayer.Instance.AddFallOffPlatform(new Vector3(0, -10, 0),
                                                                new Vector3(300, 1, 300),
                                                                "multiplayer_platform", OnRespawnCallback); //hardcoded for testing

        End();
    }

    public void OnRespawnCallback()
    {
        NotificationService<bool>.AddListener("DoneTeleporting", DoneTeleporting);
        TeleportationSmoke.Instance.Display(PlayerController.Instance.position, OnSmokeLoadedCallback, true, true);


        CosmicBackpack backpack = PlayerController.Instance.transform.GetComponentInChildren <CosmicBackpack >();
        
        if (backpack != null)
        {
            backpack.Empty(true);
        }

    }

    public void OnSmokeLoadedCallback(bool success)
    {        
    }

    void DoneTeleporting(bool notFinished)
    {
        NotificationService<bool>.RemoveListener("DoneTeleporting", DoneTeleporting);

        if (PlayerController.Instance.gameObject != null)
        {
            TrailRenderer[] trailRendererList = PlayerController.Instance.gameObject.GetComponentsInChildren<TrailRenderer>(true);
            foreach (TrailRenderer trail in trailRendererList)
            {
                if (trail.transform.name == "RainbowMount")
                {
                    // The trail's parent object is destroyed, not just the trail, so the whole
                    // mount goes. DestroyImmediate removes it before the move update below is
                    // sent.
                    Object.DestroyImmediate(trail.transform.parent.gameObject);
                }
            }
            
            //love blast may have changed what your ship looks like. we should send an update to other clients.
            SyncMoveNotifier syncer = PlayerController.Instance.gameObject.GetComponent<SyncMoveNotifier>();
 
            if (null != syncer)
            {
                syncer.SendMoveUpdate(true); //love blasts cause trails to disapear and reappear. Send them over the net.
            }
        }
        else
        {
            Debug.LogError("we have a timing issue here...");
        }
    }
}
