/*
 * Maps hierarchy path to game object for every scene collider on the Platform raycast layer, in a
 * static dictionary that each call rebuilds from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformCache
{
    public static Dictionary<string, GameObject> platforms;

    public static void BuildPlatformCache()
    {
        platforms = new Dictionary<string, GameObject>();
        
        foreach (Collider col in Collider.FindSceneObjectsOfType(typeof(Collider)))
        {
            if (col.gameObject.layer == RaycastLayer.Platform)
            {
                string path = Tools.GetGameObjectPath(col.gameObject);

                // Keys clash when two colliders sit on one object or share a path; the first
                // object stays and the rest are only logged.
                if (platforms.ContainsKey(path))
                {
                    Debugger.Log("DUPLICATE PLATFORM: " + path, Color.black);
                    continue;
                }

                platforms.Add(path, col.gameObject);
            }

        }
    }
}
