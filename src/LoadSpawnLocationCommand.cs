/*
 * Places a spawn location that ZoneManager has queued by URL. The prefab is instantiated and
 * either its own rotation or a turned version is recorded in SpawnLocationManager. The URL is then
 * cleared, the NPC teleport is switched off, and the command ends.
 */
using UnityEngine;

public class LoadSpawnLocationCommand : QueueableObject
{
    GameObject location;

    public LoadSpawnLocationCommand()
    {

    }

    public override void Begin()
    {
        string url = ZoneManager.Instance.spawnLocationUrl;
        if (url == null)
        {
            End();
        }
        else
        {
            // The URL is passed as both path and param.
            DownloadManager.LoadAsset(url, SetSpawnLocation, typeof(GameObject), url, false);
        }
    }

    public void SetSpawnLocation(string path, object gameObj, object param)
    {
        // This is the count before the add, which is also the index the new entry takes. With 2
        // entries already present it is 2.
        int spawnCounter = SpawnLocationManager.Instance.SpawnRefPoint.Count;

        location = GameObject.Instantiate(gameObj as GameObject);
        location.name = "Teleport_SpawnLocation";
        Vector3 adjusteSpawnRotation = Vector3.zero;

        if (ZoneManager.Instance.UseOverride == true)
        {
            adjusteSpawnRotation = location.transform.rotation.eulerAngles;
        }
        else
        {
            // The location moves one unit along its forward axis and its yaw is turned 180
            // degrees. Example: euler (0, 30, 0) becomes (0, 210, 0).
            location.transform.position += location.transform.forward;
            adjusteSpawnRotation = location.transform.rotation.eulerAngles + new Vector3(00, 180.0f, 00);
        }
        SpawnLocationManager.Instance.SpawnRefPoint.Add(location);
        SpawnLocationManager.Instance.SpawnRotation.Add(adjusteSpawnRotation);
        SpawnLocationManager.Instance.PrepareSpawn(spawnCounter);
        // The URL is cleared so a later run of this command ends at once.
        ZoneManager.Instance.spawnLocationUrl = null;

        USNpcTeleport.Active = false;

        End();

    }
}
