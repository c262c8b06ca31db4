/*
 * Sorts the character's child renderers into named body parts by mesh name prefix, and lets an
 * on-screen button toggle a T-shirt. The shirt is a clone of a scene object named
 * "tShirtMaxExporter". Its bone transforms, matched by name, are moved under the bones of the
 * "clothingTest" model so the shirt follows the body, and the body's torso renderer is hidden
 * while the shirt is on. Pressing again destroys the moved bones and the clone and shows the torso
 * again. Start must run before the button is used, since both branches read the Torso limb.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClothingTest2 : MonoBehaviour
{
    GameObject TShirtPrefab = null;
    GameObject TShirt = null;
    /// <summary>
    /// Holds the shirt bones that were moved out of the clone into the model's skeleton, so they
    /// can be destroyed separately: once reparented, destroying the clone no longer reaches them.
    /// </summary>
    List<Transform> boneList = null;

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
        // Passing true includes inactive renderers, so hidden meshes are still sorted.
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
                // Only the first renderer found for a part is kept; any further match, such as a
                // second "MESH HEAD" mesh, is disabled.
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
    /// Returns the limb with a matching name, creating and registering an empty one when none
    /// exists, so callers always get a Limb back.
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

    void OnGUI()
    {
        if (GUI.Button(new Rect(5, 5, 30, 20), "1"))
        {
            if (TShirtPrefab != null)
            {
                // Unity's null check also reports a destroyed clone as null, so after the removal
                // branch the next press builds a new shirt.
                if (TShirt == null)
                {
                    TShirt = Instantiate(TShirtPrefab);

                    GameObject model = gameObject.transform.FindChild("clothingTest").gameObject;

                    Transform[] transforms = model.GetComponentsInChildren<Transform>();
                    Transform[] tShirtTransforms = TShirt.GetComponentsInChildren<Transform>();

                    SkinnedMeshRenderer tShirtRenderer = TShirt.GetComponentInChildren<SkinnedMeshRenderer>();

                    boneList = new List<Transform>();
                    for (int i = 0; i < tShirtTransforms.Length; i++)
                    {
                        for (int j = 0; j < transforms.Length; j++)
                        {
                            // Only transforms whose names start with "BON" are moved, each under
                            // the first model transform with the same name; zeroing the local
                            // position and rotation snaps it onto that bone.
                            if (transforms[j] != null && tShirtTransforms[i] != null
                                && transforms[j].name == tShirtTransforms[i].name
                                && tShirtTransforms[i].name.StartsWith("BON"))
                            {
                                tShirtTransforms[i].parent = transforms[j];
                                tShirtTransforms[i].localPosition = Vector3.zero;
                                tShirtTransforms[i].localRotation = Quaternion.identity;
                                boneList.Add(tShirtTransforms[i]);
                                break;
                            }
                        }
                    }
                    Debug.LogWarning(boneList.Count + " " + tShirtRenderer.bones.Length);

                    if (tShirtRenderer != null)
                    {
                        tShirtRenderer.updateWhenOffscreen = true;
                    }

                    // disable body shirt
                    Limb l = GetBodypart("Torso");
                    if (l != null)
                    {
                        // Assumes Start registered at least one torso renderer; with an empty list
                        // this index throws.
                        l.renderers[0].enabled = false;
                    }
                }
                else
                {
                    Debug.LogWarning(boneList.Count);
                    for (int i = 0; i < boneList.Count; i++)
                    {
                        boneList[i].parent = null;
                        Destroy(boneList[i].gameObject);
                    }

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
