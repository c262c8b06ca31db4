using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enters a zone. Begin asks ZoneManager to init the zone and waits for a success or failure event.
/// On success it records the zone id as the current scene, loads the main scene, then the rest of
/// the asset map, and ends when that load is done. A first failure retries once. A second failure
/// shows a warning, and pressing OK marks the command failed.
/// </summary>
public class LoadZoneCommand : QueueableObject
{
    private GSFOID mZoneTemplateId;
    /// <summary>
    /// This holds the zone's asset map between LocationResponse and MainZoneLoaded.
    /// </summary>
    Dictionary<string, List<GSFAsset>> assetMap = null;
    /// <summary>
    /// This is set on the first failure, so only one retry is made.
    /// </summary>
    private bool mInitLocationRetrial;

    public LoadZoneCommand(GSFOID zoneId)
    {
        mZoneTemplateId = zoneId;
    }

    public override void Begin()
    {
        if (SpawnLocationManager.Instance != null)
        {
            SpawnLocationManager.Instance.Reset();
        }
        // Both listeners are added before the request. Both are removed together on success or on
        // the final failure.
        NotificationService<GSFZoneInstance>.AddListener("InitLocationEvent", LocationResponse);
        NotificationService<GSFZoneInstance>.AddListener("InitLocationFailed", InitLocationError);
        ZoneManager.Instance.InitLocationZone(mZoneTemplateId);
    }

    private void LocationResponse(GSFZoneInstance zoneInstance)
    {
        NotificationService<GSFZoneInstance>.RemoveListener("InitLocationEvent", LocationResponse);
        NotificationService<GSFZoneInstance>.RemoveListener("InitLocationFailed", InitLocationError);

        assetMap = zoneInstance.zone.assetMap;

        // The zone's oid becomes both the current scene id and the cache scene id before any of
        // the zone's assets are loaded.
        DownloadManager.currentSceneId = zoneInstance.zone.oid;
        DownloadManager.currentSceneIdForCache = zoneInstance.zone.oid;

        LoadMainScene(assetMap, MainZoneLoaded, false);
    }

    private void MainZoneLoaded()
    {
        LoadAssetMap(assetMap, AssetMapLoaded, false, true);
        // The zone's spawn points are parsed right after the asset map load starts, not after it
        // completes.
        SpawnPoints.Instance.ParseZone(mZoneTemplateId);
    }

    private void AssetMapLoaded()
    {
        End();
    }

    private void InitLocationError(GSFZoneInstance zone)
    {
        if (!mInitLocationRetrial)
        {
            mInitLocationRetrial = true;
            Debug.Log("Retry init location");
            // The listeners stay registered, so the retry's outcome reaches these same handlers.
            ZoneManager.Instance.InitLocationZone(mZoneTemplateId);
            return;
        }

        Debug.Log("go home");
        NotificationService<GSFZoneInstance>.RemoveListener("InitLocationEvent", LocationResponse);
        NotificationService<GSFZoneInstance>.RemoveListener("InitLocationFailed", InitLocationError);
        WarningMessage message = (WarningMessage)(object)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Init Location Failed", "Sorry, the Amazing World cannon is being cleaned. Please try to fly to Spring Bay again later.");
        message.SetOnOKCallback(TravelHome);       
    }

    private void TravelHome()
    {
        // The zone id is replaced with the player's oid before the command fails.
        mZoneTemplateId = ClientManager.Instance.player.oid;
        Failed();
    }
}
