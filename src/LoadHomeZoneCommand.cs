/*
 * Asks ZoneManager to initialise the player's home location and waits for the success or failure
 * notification. A failure gets exactly one retry, with both listeners kept so the retry's outcome
 * comes back to the same handlers. A second failure marks the client as sync-disconnected and
 * removes the listeners.
 */
using UnityEngine;

/// <summary>
/// This command is used to initialize the player's home location.
/// You must be logged in to use this command.
/// </summary>
public class LoadHomeZoneCommand : QueueableObject
{
    GSFOID mPlayerId = null;
    /// <summary>
    /// Set on the first failure so only one retry is made.
    /// </summary>
    bool mInitLocationRetrial = false;

    public LoadHomeZoneCommand(GSFOID playerId)
    {
        // Existing player instances are cleared when the command is constructed, not when it
        // begins.
        PlayerInstancesManager.Instance.ClearPlayers();
        mPlayerId = playerId;
    }

	public override void Begin()
	{
		if (SpawnLocationManager.Instance != null)
		{
			SpawnLocationManager.Instance.Reset();
		}

		NotificationService<GSFPlayerHome>.AddListener("InitLocationHomeEvent", LocationResponse);
        NotificationService<GSFZoneInstance>.AddListener("InitLocationFailed", InitLocationError);
        ZoneManager.Instance.InitLocationHome(mPlayerId);
    }

    private void LocationResponse(GSFPlayerHome home)
    {
        NotificationService<GSFPlayerHome>.RemoveListener("InitLocationHomeEvent", LocationResponse);
        NotificationService<GSFZoneInstance>.RemoveListener("InitLocationFailed", InitLocationError);
        End();
    }

    private void InitLocationError(GSFZoneInstance zone)
    {
        if (!mInitLocationRetrial)
        {
            mInitLocationRetrial = true;
            Debug.Log("Retry init location");
            // Listeners stay attached so the retry's success or failure is handled here.
            ZoneManager.Instance.InitLocationHome(mPlayerId);
        }
        else
        {
            ClientManager.Instance.isSyncDisconnected = true;
            NotificationService<GSFPlayerHome>.RemoveListener("InitLocationHomeEvent", LocationResponse);
            NotificationService<GSFZoneInstance>.RemoveListener("InitLocationFailed", InitLocationError);
        }
    }
}
