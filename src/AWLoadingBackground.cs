using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Works with AWLoadingScreen to load a random serialized texture from a list.
/// </summary>
public class AWLoadingBackground : MonoBehaviour {
    public List<Texture2D> loadingTextures;

    // Use this for initialization
    void Start()
    {
        if ( loadingTextures != null && loadingTextures.Count > 0 )
        {
            // Random.Range with int arguments excludes the upper bound, so the index stays between
            // 0 and Count - 1.
            gameObject.GetComponent<Renderer>().material.mainTexture = loadingTextures[ Random.Range( 0, loadingTextures.Count ) ];
        }
    }
}
