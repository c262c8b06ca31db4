/*
 * Spawns extra zone objects whose conditions currently match and keeps their paths for later
 * unloading. LoadConditionObjects reads a Property node's Conditions children and asks
 * ObjectConditionsManager to match each one's tag and text. For every matching condition it
 * requests each child object as a GameObject, passing the child node along. GameObjectLoaded
 * records the path, instantiates the object, applies location, rotation and scripts from that
 * node, then announces it. UnloadConditionalZoneObjects unloads every recorded path and empties
 * the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ConditionalZoneObjectLoader : MonoBehaviour
{
    private static ConditionalZoneObjectLoader mInstance = new ConditionalZoneObjectLoader();

    private List<string> ObjectList = new List<string>();

    private ConditionalZoneObjectLoader()
    {
    }

    public static ConditionalZoneObjectLoader Instance
    {
        get
        {
            return ConditionalZoneObjectLoader.mInstance;
        }
    }

    public void UnloadConditionalZoneObjects()
    {
        foreach (string current in this.ObjectList)
        {
            DownloadManager.Instance.Unload(current);
        }
        this.ObjectList.Clear();
    }

    public bool LoadConditionObjects(TreeNode treeNode)
    {
        // Returns false for a node not tagged Property or lacking Conditions, and true otherwise,
        // even when no condition matched.
        if (treeNode.tag != "Property")
        {
            return false;
        }
        TreeNode conditions = treeNode.FindChild("Conditions");
        if (conditions == null)
        {
            return false;
        }
        for (int i = 0; i < conditions.children.Count; i++)
        {
            TreeNode condition = conditions.children[i];
            if (ObjectConditionsManager.Instance.Match(condition.tag, condition.AsString()))
            {
                if (condition.children != null)
                {
                    for (int j = 0; j < condition.children.Count; j++)
                    {
                        TreeNode objectNode = condition.children[j];
                        // Each child's tag serves as its asset path.
                        DownloadManager.LoadAsset(objectNode.tag, new DownloadManager.LoadAssetCallback(this.GameObjectLoaded), typeof(GameObject), objectNode, false);
                    }
                }
            }
        }
        return true;
    }

    public void GameObjectLoaded(string path, object go, object param)
    {
        // The path is recorded before the null check, so a failed load is still unloaded later.
        this.ObjectList.Add(path);
        if (go == null)
        {
            Debug.LogError("ConditionalZoneObjectLoader.GameObjectLoaded ERROR gp == null");
            return;
        }
        GameObject spawned = UnityEngine.Object.Instantiate<GameObject>(go as GameObject);
        // Copies the source name so the instance drops the suffix that Instantiate appends.
        spawned.name = (go as GameObject).name;
        TreeNode objectNode = param as TreeNode;
        TreeNode location = objectNode.FindChild("Location");
        if (location != null)
        {
            spawned.transform.position = location.AsVector3();
        }
        TreeNode rotation = objectNode.FindChild("Rotation");
        if (rotation != null)
        {
            spawned.transform.rotation = rotation.AsQuaternion();
        }
        TreeNode scripts = objectNode.FindChild("Scripts");
        if (scripts != null && scripts.children != null)
        {
            for (int i = 0; i < scripts.children.Count; i++)
            {
                TreeNode scriptNode = scripts.children[i];
                Component component = spawned.GetComponent(scriptNode.tag);
                // A missing component is added only when its name resolves through Type.GetType.
                // Only ConditonalObjectScript types are then configured from the script node.
                if (!component && Type.GetType(scriptNode.tag) != null)
                {
                    component = spawned.AddComponent(Type.GetType(scriptNode.tag));
                }
                if (component && (component.GetType() == typeof(ConditonalObjectScript) || component.GetType().IsSubclassOf(typeof(ConditonalObjectScript))))
                {
                    (component as ConditonalObjectScript).SerializeFrom(scriptNode);
                }
            }
        }
        NotificationService<GameObject>.Notify("ConditionalZoneGameObjectDownloaded", spawned);
    }
}
