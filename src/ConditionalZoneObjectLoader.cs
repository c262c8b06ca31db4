using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a singleton made with new on a MonoBehaviour, not attached to any GameObject. It keeps
/// the paths it loaded so they can be unloaded when the zone changes.
/// </summary>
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

    /// <summary>
    /// Returns false unless the node is a Property with a Conditions child. Each matching condition
    /// loads every child object, and the child's tag is used as the asset path.
    /// </summary>
    public bool LoadConditionObjects(TreeNode treeNode)
    {
        if (treeNode.tag != "Property")
        {
            return false;
        }
        TreeNode treeNode2 = treeNode.FindChild("Conditions");
        if (treeNode2 == null)
        {
            return false;
        }
        for (int i = 0; i < treeNode2.children.Count; i++)
        {
            TreeNode treeNode3 = treeNode2.children[i];
            if (ObjectConditionsManager.Instance.Match(treeNode3.tag, treeNode3.AsString()))
            {
                if (treeNode3.children != null)
                {
                    for (int j = 0; j < treeNode3.children.Count; j++)
                    {
                        TreeNode treeNode4 = treeNode3.children[j];
                        DownloadManager.LoadAsset(treeNode4.tag, new DownloadManager.LoadAssetCallback(this.GameObjectLoaded), typeof(GameObject), treeNode4, false);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The path is recorded even when the load failed, so it still gets unloaded later.
    /// </summary>
    public void GameObjectLoaded(string path, object go, object param)
    {
        this.ObjectList.Add(path);
        if (go == null)
        {
            Debug.LogError("ConditionalZoneObjectLoader.GameObjectLoaded ERROR gp == null");
            return;
        }
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(go as GameObject);
        gameObject.name = (go as GameObject).name;
        TreeNode treeNode = param as TreeNode;
        TreeNode treeNode2 = treeNode.FindChild("Location");
        if (treeNode2 != null)
        {
            gameObject.transform.position = treeNode2.AsVector3();
        }
        TreeNode treeNode3 = treeNode.FindChild("Rotation");
        if (treeNode3 != null)
        {
            gameObject.transform.rotation = treeNode3.AsQuaternion();
        }
        TreeNode treeNode4 = treeNode.FindChild("Scripts");
        if (treeNode4 != null && treeNode4.children != null)
        {
            for (int i = 0; i < treeNode4.children.Count; i++)
            {
                TreeNode treeNode5 = treeNode4.children[i];
                // Each Scripts child names a component by its tag. Only ConditonalObjectScript
                // types, or types derived from it, are given the node's data.
                Component component = gameObject.GetComponent(treeNode5.tag);
                if (!component && Type.GetType(treeNode5.tag) != null)
                {
                    component = gameObject.AddComponent(Type.GetType(treeNode5.tag));
                }
                if (component && (component.GetType() == typeof(ConditonalObjectScript) || component.GetType().IsSubclassOf(typeof(ConditonalObjectScript))))
                {
                    (component as ConditonalObjectScript).SerializeFrom(treeNode5);
                }
            }
        }
        NotificationService<GameObject>.Notify("ConditionalZoneGameObjectDownloaded", gameObject);
    }
}
