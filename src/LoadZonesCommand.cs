using System.Collections.Generic;

/// <summary>
/// Asks ZoneManager for the zone list and ends when GetZonesEvent arrives. The parameterless
/// constructor leaves mIsDirty false, and that flag is passed through to GetZones.
/// </summary>
public class LoadZonesCommand : QueueableObject
{
    private bool mIsDirty;

    public LoadZonesCommand()
    {
    }

    public LoadZonesCommand(bool isDirty)
    {
        this.mIsDirty = isDirty;
    }

    public override void Begin()
    {
        NotificationService<List<GSFZone>>.AddListener("GetZonesEvent", HandleZones);

        ZoneManager.Instance.GetZones(mIsDirty);
    }

    private void HandleZones(List<GSFZone> zones)
    {
        NotificationService<List<GSFZone>>.RemoveListener("GetZonesEvent", HandleZones);

        End();
    }
}
