/*
 * Starts BuildingManager's building load and ends when BuildingsLoaded is broadcast, removing its
 * listener first.
 */
using UnityEngine;

public class LoadBuildingsCommand : QueueableObject
{
    public LoadBuildingsCommand() { }

    public override void Begin()
    {
        NotificationService<bool>.AddListener("BuildingsLoaded", OnBuildingsLoaded);
        BuildingManager.Instance.LoadBuildings();
    }

    void OnBuildingsLoaded(bool param)
    {
        NotificationService<bool>.RemoveListener("BuildingsLoaded", OnBuildingsLoaded);
        End();
    }
}
