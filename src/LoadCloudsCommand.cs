/*
 * Starts downloading the sky asset and ends at once. When the download arrives, a copy named
 * Clouds is created and given cloud movement, apart from the queue.
 */
using UnityEngine;

public class LoadCloudsCommand : QueueableObject
{
    private GameObject mCloudsGO;

    public LoadCloudsCommand()
    {
    }

    public override void Begin()
    {
        DownloadManager.LoadAsset("Sky.unity3d", SetCloudLocation, typeof(GameObject));
        End();
    }

    public void SetCloudLocation(string path, object go, object param)
    {
        mCloudsGO = GameObject.Instantiate(go as GameObject);
        mCloudsGO.name = "Clouds";
        mCloudsGO.AddComponent<CloudMovement>();
    }
}
