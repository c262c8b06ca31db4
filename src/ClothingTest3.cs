/*
 * Sorts the character's child renderers into named body parts by mesh name prefix, and lets an
 * on-screen button toggle a T-shirt built from scratch. Instead of cloning, it creates an empty
 * object under the "clothingTest" model and gives it a SkinnedMeshRenderer that shares the source
 * shirt's mesh and materials. The renderer's bone array is filled with the model's own transforms,
 * found by the source bone names. The body's torso renderer is hidden while the shirt exists and
 * shown again after the button destroys it. Start must run first, since it finds the source object
 * and registers the torso renderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClothingTest3 : MonoBehaviour
{
    GameObject TShirtPrefab = null;
    GameObject TShirt = null;

    [System.Serializable]
    public class Limb
    {
        public string name;
        public List<Renderer> renderers = new List<Renderer>();
    }

    public List<Limb> limbs = new List<Limb>();

    // Use this for initialization
    void Start()
    {
        Renderer[] rs = gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in rs)
        {
            Limb limb = null;
            if (r.name.StartsWith("MESH HEAD"))
            {
                limb = GetBodypart("Head");
            }
            else if (r.name.StartsWith("MESH TORSO"))
            {
                limb = GetBodypart("Torso");
            }
            else if (r.name.StartsWith("MESH HAND"))
            {
                limb = GetBodypart("Hands");
            }
            else if (r.name.StartsWith("MESH LEGS"))
            {
                limb = GetBodypart("Legs");
            }
            else if (r.name.StartsWith("MESH FEET"))
            {
                limb = GetBodypart("Feet");
            }
            else if (r.name.StartsWith("MESH JACKET"))
            {
                limb = GetBodypart("Jacket");
            }
            else if (r.name.StartsWith("MESH BACK"))
            {
                limb = GetBodypart("Back");
            }


            if (limb != null)
            {
                // Only the first renderer found for a part is kept; later matches for the same
                // part are disabled.
                if (limb.renderers.Count < 1)
                {
                    limb.renderers.Add(r);
                }
                else
                {
                    r.enabled = false;
                }
            }
        }

        TShirtPrefab = GameObject.Find("tShirtMaxExporter");
    }

    /// <summary>
    /// Finds a limb by name, or creates and registers an empty one, so it always returns a Limb.
    /// </summary>
    Limb GetBodypart(string name)
    {
        foreach (Limb limb in limbs)
        {
            if (StringUtility.Equals(limb.name, name))
            {
                return limb;
            }
        }

        Limb l = new Limb();
        l.name = name;
        limbs.Add(l);
        return l;
    }

    /// <summary>
    /// Creates a child of parent carrying a fresh SkinnedMeshRenderer; updateWhenOffscreen keeps
    /// that renderer updating while it is off screen.
    /// </summary>
    GameObject CreateBaseObject(string name, GameObject parent)
    {
        GameObject go = new GameObject();
        go.name = name;

        // add same parent to clothing, so its like a weapon on npc in hierarchy
        go.transform.parent = parent.transform;

        // skinned mesh renderer
        SkinnedMeshRenderer smr = go.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        smr.updateWhenOffscreen = true;

        return go;
    }

    void AddMesh(SkinnedMeshRenderer fromRenderer, SkinnedMeshRenderer toRenderer)
    {
        // Assigns the same mesh asset, so both renderers draw one shared mesh rather than a copy.
        toRenderer.sharedMesh = fromRenderer.sharedMesh;
    }

    void AddMaterials(SkinnedMeshRenderer fromRenderer, SkinnedMeshRenderer toRenderer)
    {
        toRenderer.sharedMaterials = fromRenderer.sharedMaterials;
    }

    /// <summary>
    /// Builds the target's bone array in the source renderer's bone order by looking up each bone
    /// name under root. Names already on the target, or not found under root, are left out. The
    /// array lines up index for index with the mesh's bone weights only when every name resolves.
    /// </summary>
    void AddBoneWeights(SkinnedMeshRenderer fromRenderer, SkinnedMeshRenderer toRenderer, Transform root)
    {
        List<Transform> bones = new List<Transform>();

        for (int i = 0; i < fromRenderer.bones.Length; i++)
        {
            if (ContainsBone(toRenderer, fromRenderer.bones[i].name) == false)
            {
                Transform t = GetTransform(root, fromRenderer.bones[i].name);
                if (t != null)
                {
                    bones.Add(t);
                }
            }
        }

        toRenderer.bones = bones.ToArray();
    }

    // helper function to find if bone already exists in the clothes
    bool ContainsBone(SkinnedMeshRenderer renderer, string boneName)
    {
        for (int i = 0; i < renderer.bones.Length; i++)
        {
            if (renderer.bones[i].name == boneName)
            {
                return true;
            }
        }

        return false;
    }

    // helper function to get a transform with name under parent
    Transform GetTransform(Transform root, string name)
    {
        // The search includes root itself and skips inactive children; the first transform in
        // hierarchy order with the name wins, so duplicate names resolve to the earliest one.
        Component[] transforms = root.GetComponentsInChildren(typeof(Transform));
        foreach (Transform t in transforms)
        {
            if (t.name == name)
            {
                return t;
            }
        }

        return null;
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(5, 5, 30, 20), "1"))
        {
            if (TShirtPrefab != null)
            {
                if (TShirt == null)
                {
                    GameObject model = gameObject.transform.FindChild("clothingTest").gameObject;

                    SkinnedMeshRenderer tShirtRenderer = TShirtPrefab.GetComponentInChildren<SkinnedMeshRenderer>();
                    TShirt = CreateBaseObject(tShirtRenderer.name, model);
                    SkinnedMeshRenderer smr = (SkinnedMeshRenderer)TShirt.GetComponentInChildren(typeof(SkinnedMeshRenderer));

                    AddMesh(tShirtRenderer, smr);
                    AddMaterials(tShirtRenderer, smr);
                    AddBoneWeights(tShirtRenderer, smr, model.transform);

                    // disable body shirt
                    Limb l = GetBodypart("Torso");
                    if (l != null)
                    {
                        l.renderers[0].enabled = false;
                    }
                }
                else
                {
                    // Only the created object is destroyed; its bone array points at the model's
                    // own transforms, which stay in place.
                    Destroy(TShirt);
                    
                    // enable body shirt
                    Limb l = GetBodypart("Torso");
                    if (l != null)
                    {
                        l.renderers[0].enabled = true;
                    }
                }
            }
        }
    }
}
