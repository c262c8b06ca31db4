/*
 * Handles a click on a scene exit and starts travel to the destination picked by the scene field.
 * The destination is the home interior, a house, extension or parent, the home yard, the world map
 * zone or a named expansion. OnMouseClick first rejects clicks while other UI, tutorials, tasks,
 * mounting, fishing, trading or aquarium editing are active, or when the avatar is farther than
 * distanceToPlayer. Each branch that starts travel stops the running reward sequence first and
 * sets mAlreadyTriggerred.
 */
using UnityEngine;

public class LoadMazeScene : MouseInteractionObject
{
    public enum SceneName
    {
        Yard,
        Maze,
        WorldMap,
        Expansion ,
        House,
        HomeExtension,
        Parent
    };
    
    public SceneName scene = SceneName.Maze;
    public float distanceToPlayer = 2;
    public string ExpansionName = string.Empty;
    public string ExpansionPortPoint = string.Empty;
    public string InteriorOverride = string.Empty;
    
    private bool mAlreadyTriggerred = false;
	public GSFOID mazeoid;

    /// <summary>
    /// Returns true when the click is consumed; false lets it fall through, including when the
    /// chosen branch could not start travel.
    /// </summary>
    public override bool OnMouseClick(KeyCode key, Vector2 pos)
    {
        if(USNpcTeleport.Active == true)
        {
            return false;
        }
        
        // mAlreadyTriggerred is never reset in this class, so after one travel this object refuses
        // every later click.
        if(MouseOverPortraitFrame.isMouseOver
        || mAlreadyTriggerred
        || UIManager.Instance.widgetUnderMouse != null
        || USWorldShopManager.Instance.worldShopOpen == true
        || TutorialBase.arrow != null
        || USDressingArea.loading == true
        || TaskController.Instance.currentPlayerTask != null)
        {
            return false;
        }
        
        // Don't allow travel if we're mounted, fishing, trading or in the aquarium
        HUDManager.MenuState hudMenuState = HUDManager.Instance.GetCurrentMenu();
        if((LDScriptManager.Instance.playerMounted == true)
        || (hudMenuState == HUDManager.MenuState.Trading || hudMenuState == HUDManager.MenuState.Fishing || hudMenuState == HUDManager.MenuState.FishingReward || hudMenuState == HUDManager.MenuState.AquariumEdit || FishingGameState.fishingUIActive == true))
        {
            return false;
        }

        // Distance is in world units between the active avatar and this object; with the default
        // of 2, an avatar 2.5 units away is refused.
        if (Vector3.Distance (AvatarManager.Instance.activeAvatarObject.transform.position, transform.position) > distanceToPlayer)
            return false;

        // When the builder edit mode is anything but Play, the click is consumed but no travel
        // starts.
        if (BuilderOptions.Instance.editMode != BuilderOptions.EditMode.Play)
            return true;

        // Cleared on every travel attempt, so only the House, HomeExtension and Parent branch
        // carries an override forward.
        MazeManager.Instance.InteriorOverride = string.Empty;

        if (ClientManager.Instance.player != null)
        {
            if (scene == SceneName.Maze
                && TaskController.Instance != null
                && TaskController.Instance.currentPlayerTask == null
                && (Vector3.Dot(CameraController.Instance.GetComponent<Camera>().transform.forward, gameObject.transform.rotation * Vector3.left)) > 0)
            {
                Debug.LogWarning("MazeManager.Instance.TravelToAlternateYard");
                // The home maze is looked up by its name first and then by the fallback name; if
                // neither exists, null is passed as the maze id.
                GSFPlayerMaze pm = ZoneManager.Instance.GetPlayerMaze("maze.interior.home");
                GSFOID playerMazeId = null;
                if(pm == null)
                {
                    pm = ZoneManager.Instance.GetPlayerMaze("PlayerMaze");
                }
                if (pm != null)
                {
                    // if we found the key, have to save it since the maze dictionary will be refreshed
                    pm.name = "maze.interior.home";
                    playerMazeId = pm.oid;
                }

                RewardSequenceAsyncManager.Instance.StopSequence();
                MazeManager.Instance.TravelToAlternateYard(playerMazeId, true, "default", true);
                mAlreadyTriggerred = true;
                return true;
            }
            else if (scene == SceneName.House || scene == SceneName.HomeExtension || scene == SceneName.Parent)
            {
                if (TaskController.Instance != null && TaskController.Instance.currentPlayerTask == null)
                {
                    GSFPlayerMaze pm = ZoneManager.Instance.GetPlayerMaze(mazeoid);
                    GSFOID playerMazeId = null;
                    if (pm != null)
                    {
                        // if we found the key, have to save it since the maze dictionary will be refreshed
                        pm.name = "maze.interior.home";
                        playerMazeId = pm.oid;
                    }
                    
                    // The parent object's name is recorded as the house name, so this component
                    // has to sit under a parent transform.
                    ZoneManager.Instance.houseName = gameObject.transform.parent.gameObject.name;
                    MazeManager.Instance.InteriorOverride = InteriorOverride;
                    RewardSequenceAsyncManager.Instance.StopSequence();
                    if (scene != SceneName.Parent)
                    {                        
                        // Only House passes true as the last argument; HomeExtension passes false.
                        MazeManager.Instance.TravelToAlternateYard(playerMazeId, true, null, (scene==SceneName.House));
                    }
                    else
                    {
                        // Parent travel finds the parent of the current maze, gets that inventory
                        // item and goes to the maze id its player item holds.
                        GSFOID parentMazeOid = ZoneManager.Instance.GetParentOidByMazeOid(MazeManager.Instance.mazeId);
                        ItemBase pItem = InventoryManager.Instance.GetItemById(parentMazeOid);
                        MazeManager.Instance.TravelToAlternateYard(pItem.playerItem.playerMazeId, true, null, false);
                    }

                    mAlreadyTriggerred = true;
                    return true;
                }
            }
            else if (scene == SceneName.Yard)
            {
                // An empty ExpansionPortPoint falls back to the default port point.
                string portPoint = "default";
                if (ExpansionPortPoint != string.Empty)
                {
                    portPoint = ExpansionPortPoint;
                }

                RewardSequenceAsyncManager.Instance.StopSequence();
                // When the current yard belongs to another player, travel goes to that player's
                // yard; when unset or the player's own, to the player's home yard.
                if (ZoneManager.Instance.yardPlayerId != null && ZoneManager.Instance.yardPlayerId != ClientManager.Instance.player.oid)
                {
                    ZoneManager.Instance.TravelToHomeYard(ZoneManager.Instance.yardPlayerId, true, portPoint);

                }
                else
                {
                    ZoneManager.Instance.TravelToHomeYard(true, portPoint);
                }

                mAlreadyTriggerred = true;
                return true;
            }
            else if (scene == SceneName.WorldMap)
            {
                GSFZone zone;
                // Zone key 0 is the one used for the world map; if it is absent no travel starts,
                // yet the click is consumed and the object marked triggered.
                int zoneKey = 0;

                if (ZoneManager.Instance != null && ZoneManager.Instance.ZoneDictionary.TryGetValue(zoneKey, out zone))
                {
                    RewardSequenceAsyncManager.Instance.StopSequence();
                    ZoneManager.Instance.TravelToZone(zone.oid, true);
                }

                mAlreadyTriggerred = true;
                return true;
            }
            else if (scene == SceneName.Expansion)
            {

                GSFPlayerMaze expansionMaze = ZoneManager.Instance.GetPlayerMaze(ExpansionName);
                GSFOID zoneOid = expansionMaze != null ? expansionMaze.oid : null;
                // An unknown ExpansionName gives a null oid, so the click falls through to false
                // and the object stays usable.
                if (zoneOid != null)
                {
                    RewardSequenceAsyncManager.Instance.StopSequence();
                    MazeManager.Instance.TravelToAlternateYard(zoneOid, true, ExpansionPortPoint, false);                    
                    mAlreadyTriggerred = true;
                    return true;
                }
            }
        }

        // Reached when there is no player, when a branch's task or camera direction test fails, or
        // when no expansion was found.
        return false;
    }
}
