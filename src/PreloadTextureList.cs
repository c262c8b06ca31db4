using UnityEngine;

/// <summary>
/// The textures a preload bundle carries, set on its prefab.
/// </summary>
public class PreloadTextureList : MonoBehaviour
{
	public Texture2D[] textureList;
}
