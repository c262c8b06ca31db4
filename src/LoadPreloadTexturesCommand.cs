using UnityEngine;

/// <summary>
/// Registers preloaded textures as UI skins.
/// </summary>
public class LoadPreloadTexturesCommand : QueueableObject
{
	public LoadPreloadTexturesCommand()
	{
	}

    public static void CleanUp()
    {
    }

    /// <summary>
    /// Ends at once; nothing here calls OnTexturesLoaded or SetTextures.
    /// </summary>
    public override void Begin()
    {
        End();
    }

    private void OnTexturesLoaded(string path, object obj, object param)
    {
        if (obj != null && obj is GameObject)
        {
            SetTextures(obj as GameObject);
        }

        End();
    }
	
	/// <summary>
	/// Sets the textures. should only be called by Command
	/// </summary>
	/// <param name="texturesGO">Textures GO.</param>
	public void SetTextures(GameObject texturesGO)
	{
		if(texturesGO != null)
		{
			PreloadTextureList tries = texturesGO.GetComponent<PreloadTextureList>();
			
			if(tries != null)
			{
				foreach(Texture2D texture in tries.textureList)
				{
					if(texture != null)
					{
						// The skin path comes from the texture name, e.g. "Star" gives
						// "UI/Skins/Star.txt".
						UIManager.Instance.AddSkin(texture,"UI/Skins/"+ texture.name +".txt");
					}
				}
			}
		}
	}
}
