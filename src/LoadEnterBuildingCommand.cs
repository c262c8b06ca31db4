/*
 * Enters a building once the sync layer is ready. Begin waits for sync readiness, then
 * ReadyToContinue resolves the zone and building ids, prepares a spawn pose and sends the enter
 * request. The success or failure notification decides the result. The ids can come from the
 * constructor or from MazeManager when UseCurrentMaze is set, and the zone alone can fall back to
 * ZoneManager's current id. A failed sync login ends the command normally rather than failing it.
 */
using UnityEngine;

public class LoadEnterBuildingCommand : QueueableObject
{
	private GSFOID mZoneId = null;
	private GSFOID mBuildingID = null;

    /// <summary>
    /// Set after construction and before Begin. When true it replaces both constructor ids.
    /// </summary>
    public bool UseCurrentMaze = false;

    public LoadEnterBuildingCommand()
    {
        mZoneId = null;
    }

    public LoadEnterBuildingCommand(GSFOID zoneId, GSFOID buildingID)
    {
        mZoneId = zoneId;
        mBuildingID = buildingID;
    }

    public LoadEnterBuildingCommand(GSFOID zoneId)
    {
        mZoneId = zoneId;
    }

    private void ReadyToContinue(bool isLoggedIn)
    {
        NotificationService<bool>.RemoveListener("SyncReadyToContinue", ReadyToContinue);
        if (isLoggedIn)
        {
            if (UseCurrentMaze == true)
            {
                mZoneId = MazeManager.Instance.playerId;
                mBuildingID = MazeManager.Instance.mazeId;
            }
            
            // Runs after the maze override. For example, the parameterless constructor with
            // UseCurrentMaze false requests a null building in the current zone.
            if (mZoneId == null)
            {
                mZoneId = ZoneManager.Instance.CurrentID;
            }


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

            // Listeners are added before the request, and whichever result arrives first removes
            // both.
            NotificationService<GSFOID>.AddListener("EnteredBuildingEvent", EnterBuildingResponse);
            NotificationService<GSFErrorMessage>.AddListener("EnterBuildingFailed", EnterBuildingError);
            NotificationService<GSFOID>.Notify("EnteringBuildingEvent", mZoneId);

            ZoneManager.Instance.EnterBuilding(mZoneId, mBuildingID, spawnLoc, spawnRot);
        }
        else
        {
            Debugger.LogError("Synclogin failed or timeout: proceed to next command");
            // Unlike an enter error, this path ends normally so the queue continues.
            End();
        }

    }

	public override void Begin()
    {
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

        // OK on the warning fails the command; until then the command stays pending.
        WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Enter Building Failed", "Sorry, the Amazing World cannon is being cleaned. Please try to fly to Spring Bay again later."
            );
        message.SetOnOKCallback(TravelHome);
    }

    private void TravelHome()
    {
        Failed();
    }
}
