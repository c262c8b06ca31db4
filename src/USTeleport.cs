/*
 * Teleports the player to a spawn location of the shared static NPC when clicked. A click asks the
 * NPC manager for a spawn-point counter, and the handler picks a location asset from the NPC's
 * Location_Unity3D list. If the NPC is in the current zone, the player stands up, the asset is
 * loaded and the player is moved onto its transform. Otherwise the player travels to the NPC's
 * zone, but only when no multiplayer quest is running. Hover and destroy only change the cursor
 * faces.
 */
using UnityEngine;

/**
 * Description:
 *      Teleport Script for a single location, can easily be figured to handle more than 1 but targeting here
 */

public class USTeleport : USFrameAwareScript
{
	/// <summary>
	/// Set to true when a Teleport_Location asset is chosen and never reset, so later teleports by
	/// this instance keep using the exact-pose placement.
	/// </summary>
	private bool mUseOverride = false;
	/// <summary>
	/// Static, so every instance teleports to the same NPC, and it must be assigned before any
	/// click because the click and the handler dereference it.
	/// </summary>
	public static GSFNPC npc = null;

	public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        NPCManager.Instance.GetRuleCount(npc.oid, npc.oid, null, "Counter.NPCSpawnPoint", false, GetSpawnCountHandler);
    }

    protected virtual void HandleGOLoaded(string path, object gameObj, object param)
    {
        GameObject go = (gameObj as GameObject);

        if (RadialMenuManager.Instance.activeMenu != null)
            RadialMenuManager.Instance.activeMenu.Close();

		// With the override, the player takes the marker's exact pose. Otherwise it stands one
		// unit along the marker's forward and is turned 180 degrees about Y, facing back toward
		// the marker.
		if( mUseOverride )
		{
			PlayerController.Instance.position = go.transform.position;
			PlayerController.Instance.rotation = go.transform.rotation;
		}
		else
		{
	        PlayerController.Instance.position = go.transform.position + go.transform.forward;

	        Vector3 euler = go.transform.rotation.eulerAngles + new Vector3(0, 180, 0);
	        PlayerController.Instance.rotation = Quaternion.Euler(euler);
		}
        PlayerController.Instance.AnimationGameObject.transform.localRotation = Quaternion.identity; // reset the avatar back to its orginal rotation

        ResetCursor();
    }

    public override void OnHover(bool isOverWidget)
    {
        USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();

        if (cursor != null)
        {
            if (isOverWidget)
            {
                cursor.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
            }
            else
            {
				cursor.ResetFaces();
            }
        }
    }

    public override void OnDestroy()
    {
        ResetCursor();
    }

    public void GetSpawnCountHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleCountSvc.GSFResponse body = (GSFGetRuleCountSvc.GSFResponse)response.Body;
        int count = (int)body.count;

        GSFAsset spawnAsset = null;

        string menuItemTitle = NPCsDownloader.SpawnPointDefault;
        // The counter value is appended to the spawn-point prefix, so a count of 2 looks for names
        // containing that prefix followed by 2.
        string spawnPointTarget = NPCsDownloader.SpawnPoint + count;

        // A Teleport_Location asset or a counted spawn-point match ends the search at once. A
        // default-title match is only kept tentatively, so a later default match or a stronger
        // match replaces it.
        foreach (GSFAsset asset in npc.assetMap["Location_Unity3D"])
        {
			if( asset.resName.Contains("Teleport_Location") )
			{
				spawnAsset =asset;
				mUseOverride = true;
				break;
			}
            else if (asset.resName.Contains(spawnPointTarget))
            {
                spawnAsset = asset;
                break;
            }
            else if (asset.resName.Contains(menuItemTitle))
            {
                spawnAsset = asset;
            }
        }
        if (spawnAsset == null)
        { // default to first loc if nothing else found
            // This fallback needs the list to hold at least one asset.
            spawnAsset = npc.assetMap["Location_Unity3D"][0];
        }


        if (ZoneManager.Instance.currentZone != null && npc.zoneId == ZoneManager.Instance.currentZone.zone.oid)
        {
            // stand up player (if sitting)
            if (PlayerController.Instance.transform.parent != null)
            {// since we are hopping on stage, we need to make sure the player stand up
                LDScriptManager.Instance.PlayerStandUp(PlayerController.Instance.transform.parent.gameObject);
            }
            // The player is only moved when HandleGOLoaded runs after the location asset has
            // loaded.
            DownloadManager.LoadAsset(spawnAsset, HandleGOLoaded, typeof(GameObject));
        }
        else if (QuestManager.Instance.isMultiplayerRunning == false)
        {
            ResetCursor();
			ZoneManager.Instance.TravelToZone(npc.zoneId, true, spawnAsset.fullUrl, mUseOverride);
        }
    }

    private void ResetCursor()
    {
        USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
        if (cursor != null)
        {
            // Set the cusor to its default state...
            cursor.ResetFaces();
        }
    }
}
