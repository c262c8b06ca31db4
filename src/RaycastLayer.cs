/*
 * Names Unity layer indices and builds collision layer masks from them. Each field is a layer
 * index from 0 to 31, not a bit value; a mask sets bit 1 << index for each included layer.
 */
using UnityEngine;

public static class RaycastLayer
{
	public static int Default = 0;
	public static int TransparentFX = 1;
	public static int IgnoreRaycast = 2;
	public static int Water = 4;
	public static int Platform = 8;
	public static int NPC = 9;
	public static int MiniMap = 10;
	public static int Spawned = 11;
	public static int OffScreen = 12;
	public static int Avatar = 13;
	public static int Connecter = 14;
	public static int NPCSyncPlayer = 15;
	public static int MazeWalls = 16;
	public static int WorldShopGUI = 17;
	public static int Hidden = 18;
    public static int Treasure = 19;
    public static int ScreenNix = 21;
    public static int Helpers = 22;
    public static int Terrain = 23;
    public static int Trees = 24;
    public static int Buildings = 25;
    public static int Bushes = 26;
    public static int Boardwalk = 27;
    public static int Lampposts = 28;
    public static int Fences = 29;
    public static int Particles = 30;



	public static LayerMask cameraCollisionMask
	{
		get
		{
			// The camera mask covers default, platform, terrain, maze walls, spawned objects and
			// the scenery layers from trees to fences; Default and Platform alone give 1 | 256 =
			// 257.
			return
				  (LayerMask)(1<<RaycastLayer.Default
				  |1<<RaycastLayer.Platform
				  |1<<RaycastLayer.Trees
				  |1<<RaycastLayer.Buildings
				  |1<<RaycastLayer.Bushes
				  |1<<RaycastLayer.Boardwalk
				  |1<<RaycastLayer.Lampposts
				  |1<<RaycastLayer.Fences
                  |1 << RaycastLayer.Terrain
				  |1<<RaycastLayer.MazeWalls
				  |1<<RaycastLayer.Spawned);
		}
	}
	
	public static LayerMask playerCollisionMask
	{
		get
		{
			// Same layers as the camera mask plus IgnoreRaycast, NPC and Water.
			return
				  (LayerMask)(1<<RaycastLayer.Default
				  |1<<RaycastLayer.Platform
				  |1<<RaycastLayer.Trees
				  |1<<RaycastLayer.Buildings
				  |1<<RaycastLayer.Bushes
				  |1<<RaycastLayer.Boardwalk
				  |1<<RaycastLayer.Lampposts
				  |1<<RaycastLayer.Fences
                  |1 << RaycastLayer.Terrain
				  |1<<RaycastLayer.MazeWalls
				  |1<<RaycastLayer.Spawned
				  |1<<RaycastLayer.IgnoreRaycast
				  |1<<RaycastLayer.NPC
				  |1<<RaycastLayer.Water);
		}
	}
	
	public static bool IsInLayerMask(GameObject obj, LayerMask layerMask)
	{	
		// Tests the bit for the object's layer: an object on layer 13 is checked against 1 << 13 =
		// 8192.
		int layerToTest = 1 << obj.layer;
		if ((layerMask.value & layerToTest) > 0)
			return true;
		else
			return false;
	}
}
