/*
 * Enters the maze building that MazeManager points at when Begin runs. After sync is ready it
 * sends the enter request with a spawn pose kept in fields. It broadcasts LoadMaze when entry
 * succeeds or sync login fails, ending normally in both cases. Errors are handled by case. A maze
 * owned by another player shows a warning and fails. The player's own exterior maze is retried
 * once, then shows a warning that flags a sync disconnect. The player's own interior shows a
 * warning and fails.
 */
using UnityEngine;

public class LoadEnterBuildingMazeCommand : QueueableObject
{
    private GSFOID mZoneId = null;
    private GSFOID mBuildingId = null;
    /// <summary>
    /// Allows exactly one automatic retry per command instance.
    /// </summary>
    private bool mEnterBuildingRetrial = false;
    /// <summary>
    /// Decides between the retry path and the house-cleaning warning when the maze belongs to the
    /// player.
    /// </summary>
    private bool mInterior = false;

    /// <summary>
    /// Kept in fields so a retry uses the same spawn pose as the first attempt.
    /// </summary>
    private Vector3 mSpawnLoc = new Vector3();
    private Quaternion mSpawnRot = Quaternion.identity;

    public LoadEnterBuildingMazeCommand(bool interior)
    {
        mInterior = interior;   
    }

    private void ReadyToContinue(bool isLoggedIn)
    {
        NotificationService<bool>.RemoveListener("SyncReadyToContinue", ReadyToContinue);
        if (isLoggedIn)
        {
         
            if (SpawnLocationManager.Instance != null)
            {
                mSpawnLoc = SpawnLocationManager.Instance.PreparedSpawnLocation();
                mSpawnRot = SpawnLocationManager.Instance.PreparedSpawnRotation();
            }
            else
            {
                Debug.LogError("No spawn location manager in scene to spawn with");
            }

            NotificationService<GSFOID>.AddListener("EnteredBuildingEvent", EnterBuildingResponse);
            NotificationService<GSFErrorMessage>.AddListener("EnterBuildingFailed", EnterBuildingError);
            NotificationService<GSFOID>.Notify("EnteringBuildingEvent", mZoneId);

            ZoneManager.Instance.EnterBuilding(mZoneId, mBuildingId, mSpawnLoc, mSpawnRot);
        }
        else
        {
            Debugger.LogError("Synclogin failed or timeout: proceed to next command");
            NotificationService<bool>.Notify("LoadMaze", true);
            End();
        }
    }

    public override void Begin()
    {
        mZoneId = MazeManager.Instance.playerId;
        mBuildingId = MazeManager.Instance.mazeId;

        NotificationService<bool>.AddListener("SyncReadyToContinue", ReadyToContinue);

        // Unlike the other entry commands, nothing is logged while waiting for the notification.
        if (SyncManager.Instance.ReadyToContinue)
        {
            ReadyToContinue(SyncManager.Instance.loggedIn);
        }
    }

    private void EnterBuildingResponse(GSFOID zoneId)
    {
        NotificationService<GSFOID>.RemoveListener("EnteredBuildingEvent", EnterBuildingResponse);
        NotificationService<GSFErrorMessage>.RemoveListener("EnterBuildingFailed", EnterBuildingError);

        NotificationService<bool>.Notify("LoadMaze", true);
        End();
    }

    private void EnterBuildingError(GSFErrorMessage error)
    {
        // Compared with the maze owner's id, so any error while visiting someone else's maze goes
        // straight to the warning without a retry.
        if (ClientManager.Instance.player.oid != MazeManager.Instance.playerId)
        {
            NotificationService<GSFOID>.RemoveListener("EnteredBuildingEvent", EnterBuildingResponse);
            NotificationService<GSFErrorMessage>.RemoveListener("EnterBuildingFailed", EnterBuildingError);

            WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Player Unavailable", "Sorry, the player is unavailable right now. Click OK to go to your home instead.");
            message.SetOnOKCallback(TravelHome);
        }
        else if (mInterior == false)
        {
            if (mEnterBuildingRetrial == false)
            {
                // Listeners stay registered so the retry's result reaches these same handlers.
                mEnterBuildingRetrial = true;
                ZoneManager.Instance.EnterBuilding(mZoneId, mBuildingId, mSpawnLoc, mSpawnRot);
            }
            else
            {
                WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Enter Building Failed", "Sorry, the Amazing World cannon is being cleaned. Please try to fly to your Home Zone again later.");
                // OK here only sets the disconnect flag; this method neither ends nor fails the
                // command.
                message.SetOnOKCallback(Logout);
            }
        }
        else
        {
            NotificationService<GSFOID>.RemoveListener("EnteredBuildingEvent", EnterBuildingResponse);
            NotificationService<GSFErrorMessage>.RemoveListener("EnterBuildingFailed", EnterBuildingError);

            WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Enter Building Failed", "Sorry, your house is being cleaned right now. Please come back later.");
            message.SetOnOKCallback(TravelHome);
        }
    }

    private void Logout()
    {
        ClientManager.Instance.isSyncDisconnected = true;
    }

    private void TravelHome()
    {
        // Points the ids at the player's own zone with no building before failing.
        mZoneId = ClientManager.Instance.player.oid;
        mBuildingId = null;
        Failed();
    }
}
