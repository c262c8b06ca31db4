/*
 * Spawns minimap marks from resource prefabs, either fixed in the world or attached to a followed
 * object through Looker. Colliders and rigidbodies are stripped from every mark, and helpers set
 * layers on a whole object tree.
 */
using System;
using UnityEngine;

public static class MiniMapMark
{
    public static GameObject Create(string prefab, Vector3 position)
    {
        return Create(prefab, null, position);
    }
    static float offset = 0;
    public static GameObject Create(string prefab, GameObject followTo, Vector3 relativePosition)
    {
        // The caller's y is replaced by 5 plus a shared offset that grows by 0.001 with each mark,
        // so overlapping marks sit at distinct heights.
        relativePosition.y = 5 + offset;
        offset += 0.001f;
        // Returns null if the prefab cannot be loaded or is not a GameObject.
        UnityEngine.Object objFile = DownloadManager.LoadFromResources(prefab);
        if (objFile == null)
        {
            return null;
        }
        GameObject obj = GameObject.Instantiate(objFile) as GameObject;
        if (obj == null)
        {
            return null;
        }
        if (followTo != null)
        {
            Looker follow = obj.AddComponent<Looker>();
            follow.LookFrom = followTo;
            follow.LookPosition = relativePosition;
        }
        else
        {
            obj.transform.position = relativePosition;
        }

        RemoveAllComponents<Collider>(obj);
        RemoveAllComponents<Rigidbody>(obj);
        return obj;
    }

    public static void RemoveAllComponents<T>(GameObject gameObject) where T : Component
    {
        T[] components = gameObject.GetComponentsInChildren<T>();

        // Walks the array backwards and uses DestroyImmediate, so the components are removed
        // before the caller receives the object.
        for (int i = components.Length - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(components[i]);
        }
    }

    public static void SetLayerRecursive(GameObject gameObject, string layer)
    {
        SetLayerRecursive(gameObject, LayerMask.NameToLayer(layer));
    }

    public static void SetLayerRecursive(GameObject gameObject, int layer)
    {
        // NameToLayer gives -1 for an unknown name, so an unknown layer leaves every object
        // unchanged.
        if (layer < 0)
        {
            return;
        }
        gameObject.layer = layer;
        for (int i = gameObject.transform.childCount - 1; i >= 0; --i)
        {
            SetLayerRecursive(gameObject.transform.GetChild(i).gameObject, layer);
        }
    }
}
