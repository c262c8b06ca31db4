/*
 * Publishes eight optional bump textures, eight tiling factors and the terrain's X and Z size as
 * global shader values, so any shader reading those global names gets them without per-material
 * binding. Start reads the size from the Terrain on the same GameObject and caches it. Update then
 * re-sends every value each frame, so texture and tile edits made while running take effect.
 */
using UnityEngine;

public class CustomTerrainScript : MonoBehaviour
{
	public Texture2D Bump0;

	public Texture2D Bump1;

	public Texture2D Bump2;

	public Texture2D Bump3;

	public Texture2D Bump4;

	public Texture2D Bump5;

	public Texture2D Bump6;

	public Texture2D Bump7;

	public float Tile0;

	public float Tile1;

	public float Tile2;

	public float Tile3;

	public float Tile4;

	public float Tile5;

	public float Tile6;

	public float Tile7;

	public float terrainSizeX;

	public float terrainSizeZ;

	private void Start()
	{
		// A Terrain component must be on this GameObject, because terrain is dereferenced for its
		// size further down.
		Terrain terrain = (Terrain)GetComponent(typeof(Terrain));
		// Unity's bool conversion is false for unassigned or destroyed textures, so those slots
		// are skipped and keep whatever global was set before.
		if ((bool)Bump0)
		{
			Shader.SetGlobalTexture("_BumpMap0", Bump0);
		}
		if ((bool)Bump1)
		{
			Shader.SetGlobalTexture("_BumpMap1", Bump1);
		}
		if ((bool)Bump2)
		{
			Shader.SetGlobalTexture("_BumpMap2", Bump2);
		}
		if ((bool)Bump3)
		{
			Shader.SetGlobalTexture("_BumpMap3", Bump3);
		}
		if ((bool)Bump4)
		{
			Shader.SetGlobalTexture("_BumpMap4", Bump4);
		}
		if ((bool)Bump5)
		{
			Shader.SetGlobalTexture("_BumpMap5", Bump5);
		}
		if ((bool)Bump6)
		{
			Shader.SetGlobalTexture("_BumpMap6", Bump6);
		}
		if ((bool)Bump7)
		{
			Shader.SetGlobalTexture("_BumpMap7", Bump7);
		}
		Shader.SetGlobalFloat("_Tile0", Tile0);
		Shader.SetGlobalFloat("_Tile1", Tile1);
		Shader.SetGlobalFloat("_Tile2", Tile2);
		Shader.SetGlobalFloat("_Tile3", Tile3);
		Shader.SetGlobalFloat("_Tile4", Tile4);
		Shader.SetGlobalFloat("_Tile5", Tile5);
		Shader.SetGlobalFloat("_Tile6", Tile6);
		Shader.SetGlobalFloat("_Tile7", Tile7);
		// The size is read only here, so a later change to terrainData.size is not picked up by
		// Update.
		terrainSizeX = terrain.terrainData.size.x;
		terrainSizeZ = terrain.terrainData.size.z;
		Shader.SetGlobalFloat("_TerrainX", terrainSizeX);
		Shader.SetGlobalFloat("_TerrainZ", terrainSizeZ);
	}

	private void Update()
	{
		if ((bool)Bump0)
		{
			Shader.SetGlobalTexture("_BumpMap0", Bump0);
		}
		if ((bool)Bump1)
		{
			Shader.SetGlobalTexture("_BumpMap1", Bump1);
		}
		if ((bool)Bump2)
		{
			Shader.SetGlobalTexture("_BumpMap2", Bump2);
		}
		if ((bool)Bump3)
		{
			Shader.SetGlobalTexture("_BumpMap3", Bump3);
		}
		if ((bool)Bump4)
		{
			Shader.SetGlobalTexture("_BumpMap4", Bump4);
		}
		if ((bool)Bump5)
		{
			Shader.SetGlobalTexture("_BumpMap5", Bump5);
		}
		if ((bool)Bump6)
		{
			Shader.SetGlobalTexture("_BumpMap6", Bump6);
		}
		if ((bool)Bump7)
		{
			Shader.SetGlobalTexture("_BumpMap7", Bump7);
		}
		// Tile values are sent unconditionally, so an unset tile field publishes 0.
		Shader.SetGlobalFloat("_Tile0", Tile0);
		Shader.SetGlobalFloat("_Tile1", Tile1);
		Shader.SetGlobalFloat("_Tile2", Tile2);
		Shader.SetGlobalFloat("_Tile3", Tile3);
		Shader.SetGlobalFloat("_Tile4", Tile4);
		Shader.SetGlobalFloat("_Tile5", Tile5);
		Shader.SetGlobalFloat("_Tile6", Tile6);
		Shader.SetGlobalFloat("_Tile7", Tile7);
		Shader.SetGlobalFloat("_TerrainX", terrainSizeX);
		Shader.SetGlobalFloat("_TerrainZ", terrainSizeZ);
	}
}
