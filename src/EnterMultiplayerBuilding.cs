/*
 * Queued command that moves the logged-in player from the current zone into the building whose id
 * was passed to the constructor. Begin waits until the sync layer reports it is ready, either at
 * once or through the SyncReadyToContinue notification. ReadyToContinue then prepares a spawn pose
 * and asks ZoneManager to enter the building. The reply comes back as EnteredBuildingEvent, which
 * ends the command, or as EnterBuildingFailed, which shows a warning whose OK button marks the
 * command failed. A failed or timed-out sync login also marks it failed, without a dialog.
 */
using UnityEngine;

public class EnterMultiplayerBuilding : QueueableObject
{
    private GSFOID mBuildingId = null;

    public EnterMultiplayerBuilding(GSFOID buildingId)
    {
        mBuildingId = buildingId;
    }

    public override void Begin()
    {
        // The listener is registered before the ready check so a later notification is not missed.
        // ReadyToContinue removes it first, so the already-ready path leaves no listener behind.
        NotificationService<bool>.AddListener("SyncReadyToContinue", ReadyToContinue);
        if (SyncManager.Instance.ReadyToContinue)
        {
            ReadyToContinue(SyncManager.Instance.loggedIn);
        }
        else
        {
            Debugger.Log("Wait for SyncReady notify", Color.green);
        }
    }

    private void ReadyToContinue(bool isLoggedIn)
    {
        NotificationService<bool>.RemoveListener("SyncReadyToContinue", ReadyToContinue);
        if (isLoggedIn)
        {
            // Without a SpawnLocationManager an error is logged and the building is entered at the
            // origin with no rotation.
            Vector3 spawnLoc = new Vector3();
            Quaternion spawnRot = Quaternion.identity;

            if (SpawnLocationManager.Instance != null)
            {
                spawnLoc = SpawnLocationManager.Instance.PreparedSpawnLocation();
                spawnRot = SpawnLocationManager.Instance.PreparedSpawnRotation();
            }
            else
            {
                Debug.LogError("No spawn location manager in scene to spawn with");
            }

            // Both result listeners are added before the request so a reply is caught even if it
            // arrives during EnterBuilding. Each handler removes both, so only the first result is
            // acted on.
            NotificationService<GSFOID>.AddListener("EnteredBuildingEvent", EnterBuildingResponse);
            NotificationService<GSFErrorMessage>.AddListener("EnterBuildingFailed", EnterBuildingError);
            NotificationService<GSFOID>.Notify("EnteringBuildingEvent", ZoneManager.Instance.currentZone.oid);
            ZoneManager.Instance.EnterBuilding(ZoneManager.Instance.currentZone.oid, mBuildingId, spawnLoc, spawnRot);
        }
        else
        {
            Debugger.LogError("Synclogin failed or timeout: proceed to next command");

            TravelHome();
        }
    }

    private void EnterBuildingResponse(GSFOID zoneId)
    {
        NotificationService<GSFOID>.RemoveListener("EnteredBuildingEvent", EnterBuildingResponse);
        NotificationService<GSFErrorMessage>.RemoveListener("EnterBuildingFailed", EnterBuildingError);
        End();
    }

    private void EnterBuildingError(GSFErrorMessage error)
    {
        NotificationService<GSFOID>.RemoveListener("EnteredBuildingEvent", EnterBuildingResponse);
        NotificationService<GSFErrorMessage>.RemoveListener("EnterBuildingFailed", EnterBuildingError);

        // The command stays pending while the dialog is shown and fails only when the player
        // presses OK.
        WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Enter Building Failed", "Sorry, you have lost connection with Cosmo and Drone. You will now be transported back to your Home Zone.");
        message.SetOnOKCallback(TravelHome);
    }

    private void TravelHome()
    {
        Failed();
    }
}
