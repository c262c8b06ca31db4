using UnityEngine;

/// <summary>
/// Makes sure a current zone exists. If one is set the command ends at once; otherwise it logs an
/// error, inits the zone found by the name given in the code, and ends on InitLocationEvent.
/// </summary>
public class LoadZoneSimpleCommand : QueueableObject
{
    public LoadZoneSimpleCommand()
    {
    }

    public override void Begin()
    {

        if (ZoneManager.Instance.currentZone != null)
        {
            End();
        }
        else
        {
            Debug.LogError("ZoneManager.Instance.currentZone is null");
            // The home zone is looked up by display name. The lookup must find it, since its oid
            // is read on the next line.
            GSFZone homeZone = ZoneManager.Instance.GetZoneByZoneName("Spring Bay");

            NotificationService<GSFZoneInstance>.AddListener("InitLocationEvent", LocationResponse);
            ZoneManager.Instance.InitLocationZone(homeZone.oid);
        }

    }

    /// <summary>
    /// The listener is removed here, so a later InitLocationEvent does not call End again.
    /// </summary>
    private void LocationResponse(GSFZoneInstance zone)
    {
        NotificationService<GSFZoneInstance>.RemoveListener("InitLocationEvent", LocationResponse);
        End();
    }
}
