/*
 * Loads the player's active avatar if none exists yet, places it at a spawn point and loads its
 * emotes, with sync movement switched off at the start. When an avatar already exists, the spawn
 * point is still prepared but the avatar is not moved, and the command ends at once. Otherwise the
 * assembler builds the avatar and HandleAvatarLoaded registers and positions it. That handler also
 * optionally attaches player scripts and widens the camera cull distance for one layer. Finally it
 * loads emote data from the avatar's first Treenode asset before ending.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadAvatarCommand : QueueableObject
{
    AvatarAssembler mAssembler;

    GameObject baseObject;
    GameObject headObject;
    GameObject animObject;

    Material[] headMaterials;

    private string mSpawnPoint;

    /// <summary>
    /// True for the parameterless and spawn-point constructors. Only the bool constructor can make
    /// it false, which skips attaching player scripts.
    /// </summary>
    private bool mSetActive = false;

    public LoadAvatarCommand()
    {
        mSetActive = true;
    }

    public LoadAvatarCommand(string spawnPoint)
    {
        mSetActive = true;
        mSpawnPoint = spawnPoint;
    }

    public LoadAvatarCommand(bool setActive)
    {
        mSetActive = setActive;
    }

    public override void Begin()
    {
        SyncMoveNotifier.readyToSync = false; // turn off SyncMoveNotifier while it is loading

        if (AvatarManager.Instance.activeAvatarObject == null)
        {
            mAssembler = new AvatarAssembler(ClientManager.Instance.player.activePlayerAvatar, false);
            mAssembler.LoadAvatar(HandleAvatarLoaded);
        }
        else
        {
            // Passing null prepares the spawn without moving the existing avatar.
            GetSpawnReady(null);
            End();
        }

    }

    void GetSpawnReady(GameObject avatar)
    {
        if (SpawnLocationManager.Instance != null)
        {
            //zone travel -- no spawn point
            if (mSpawnPoint == null)
            {

                // Seeded from whole seconds since startup, so 12.7 s gives seed 12 and two runs
                // within the same second pick the same point.
                UnityEngine.Random.seed = (int)Time.realtimeSinceStartup;
                // The int overload excludes the upper bound, so with 3 reference points spawnId is
                // 0, 1 or 2.
                int spawnId = UnityEngine.Random.Range(0, SpawnLocationManager.Instance.SpawnRefPoint.Count);
                Vector3 prepared = SpawnLocationManager.Instance.PrepareSpawn(spawnId);

                if (avatar != null) avatar.transform.position = prepared;
            }
            else //server travel
            {
                // A named spawn point, used for server travel, replaces the random pick.
                Vector3 prepared = SpawnLocationManager.Instance.PrepareSpawn(mSpawnPoint);

                Debug.LogWarning("Going to spawn at " + mSpawnPoint);

                if (avatar != null) avatar.transform.position = prepared;
            }
        }

    }

    void HandleAvatarLoaded(GameObject avatar, object param)
    {
        AvatarManager.Instance.activeAvatarObject = avatar;
        GetSpawnReady(avatar);

        if (mSetActive)
        {
            mAssembler.AttachPlayerScripts();
        }

        GameObject camGO = GameObject.Find("Main Camera");
        if (camGO != null)
        {
            Camera camMono = camGO.GetComponent<Camera>();
            if (camMono != null)
            {
                float[] tmp = camMono.layerCullDistances;

                // Only the NPCSyncPlayer layer's distance is changed, and other layers keep
                // theirs.
                tmp[RaycastLayer.NPCSyncPlayer] = 40; //put attacking creatures as high as well 

                camMono.layerCullDistances = tmp; //LayerCullDistances getter returns a copy of the array, so have to set it back
            }
        }

        List<GSFAsset> assetList = null;

        if (ClientManager.Instance.player.activePlayerAvatar.avatar.AssetMap.TryGetValue("Treenode", out assetList))
        {
            // Only the first Treenode asset is used. The avatar object travels as param so
            // EmotesLoaded can find its EmoteController.
            DownloadManager.LoadAsset(assetList[0], EmotesLoaded, typeof(TreeNode), AvatarManager.Instance.activeAvatarObject, true);

        }
        else
        {
            // No Treenode asset means there are no emotes to load, so the command ends here.
            End();
        }
    }

    void EmotesLoaded(string path, object treeNode, object param)
    {
        EmoteController controller = (param as GameObject).GetComponent<EmoteController>();
        if (controller != null)
        {
            controller.LoadEmotes((treeNode as TreeNode).GetChild("Emotes"));
        }
        // End runs whether or not the avatar has an EmoteController.
        End();
    }

    void AnimationError(string path, object gameObj, object param)
    {
        End();
    }
}
