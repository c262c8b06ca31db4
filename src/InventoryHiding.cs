/// <summary>
/// Minimizes the dock only when the current zone's entry in ZoneManager's dictionary has one
/// specific name. With no current zone, or any other zone, the dock is maximized.
/// </summary>
public class InventoryHiding
{
    public static void HideInventory()
    {
        if (!InventoryHiding.IsZoneOrYardApplicable())
        {
            USUserToggleDock.MaximizeDock();
            return;
        }
        USUserToggleDock.MinimizeDock();
    }

    private static bool IsZoneOrYardApplicable()
    {
        if (ZoneManager.Instance.currentZone == null)
        {
            return false;
        }
        foreach (GSFZone current in ZoneManager.Instance.ZoneDictionary.Values)
        {
            // Entries are matched to the current zone by numeric oid.
            if (current.oid.ToLong() == ZoneManager.Instance.currentZone.zone.oid.ToLong())
            {
                return current.name == "Spring Bay";
            }
        }
        return false;
    }
}
