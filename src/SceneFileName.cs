/*
 * Collects object, prefab and asset names that other code uses to find things in loaded scenes.
 * Each value has to match the name exactly, including suffixes such as (Clone).
 */
using UnityEngine;

public class SceneFileName
{
	public const string displaceCamera = "DisplaceCamera";
	public const string mainCamera = "Main Camera";
	/// <summary>
	/// Unity appends (Clone) to instantiated objects, so this name matches a spawned camera
	/// instance rather than its prefab.
	/// </summary>
	public const string playerCamera = "PlayerCamera(Clone)";
	public static string[] componentListHomeEditInvisible = new string[] { ".outerWalls", ".dome", ".exteriorCeilingFloor" };
	public const string playerCameraAlternate = "Player Camera";
	public const string miniMapBackground = "map_home001";
	public const string miniMapBase = "minimap_springtime";
    public const string springTimeZoneCollision = "SpringTimeZone_Collision";
	public const string miniMapMask = "Mini Map Mask";
	public const string springTimeZoneTerrain = "SpringtimeZoneTerrain";
	public const string radioMarker = "RadioMarker(Clone)";
	public const string destinationPoint = "Destination Point";
	public const string mapRegion = "map_regions";
	public const string tShirtMaxExplorer = "tShirtMaxExporter";
	public const string listOfAvatars = "_List_Of_Avatars";
	public const string player = "_Player";
	public const string cube = "Cube 1";
	public const string worldMap = "_WorldMap";

	public const string portraitCamera = "Portrait Camera";
	public const string portraitMask = "Portrait Mask";
	public const string playerPlatform = "PlayerPlatform";
	public const string minimapCamera = "Mini Map Camera";
	public const string springZone = "Spring Bay";

	/// <summary>
	/// Names of grouping objects, each starting with an underscore.
	/// </summary>
	public const string parentYard = "_Yard_Parent";
	public const string parentConnector = "_Connector_Parent";
	public const string parentMarker = "_Marker_Parent";
	public const string parentNPC = "_NPC_Parent";
	public const string parentSYNC = "_SYNC_Parent";
	public const string parentWS = "_WS_Parent";
	public const string parentBuilding = "_Building_Parent";
	public const string parentTeleportSmoke = "_TeleportSmoke_Parent";
	public const string parentTaskIcon = "_TaskIcon_Parent";
	public const string parentShared = "_SHARED";
	public const string parentTweenButton = "_Tween_Button_Parent";
	public const string parentJournalRegistration = "_Journal_Registration_Parent";

	/// <summary>
	/// Names of child parts looked up inside an object.
	/// </summary>
	public const string componentMount = "MOUNT";
	public const string componentMeshHouse = "MESH hous001";
	public const string componentFootprint = "FOOTPRINT";
	public const string componentPlacement = "PLACEMENT";
    public const string componentConnect = "CONNECT 0";
    public const string componentCollider = "COLLIDER";
    public const string componentSpawnPoint = "Spawnpoint";




	/// <summary>
	/// The only entry with a file extension, naming a file rather than a scene object.
	/// </summary>
	public const string prefabCamera = "PlayerCamera.unity3d";

	public const string journalRegistrationObject = "JournalRegistrationObject";	
}
