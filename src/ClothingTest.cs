/*
 * Debug tool that sorts the character's child renderers into body parts by name prefix and draws
 * an on-screen row of numbered toggle buttons for each part. Start keeps the first renderer of
 * each part visible and hides the rest. OnGUI then lets at most one renderer per part be shown at
 * a time. Picking the renderer named MESH TORSO Test also reattaches that mesh's hierarchy onto
 * same-named transforms of the clothingTest child and logs how many matched.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Test script that will list and allow I/O switching of the character's clothing.
/// </summary>

public class ClothingTest : MonoBehaviour
{
	[System.Serializable]
	public class Limb
	{
		public string name;
		public List<Renderer> renderers = new List<Renderer>();
	}

	public List<Limb> limbs = new List<Limb>();

	void Start ()
	{
		// true includes inactive children, so hidden clothing pieces are listed too.
		Renderer[] meshes = gameObject.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer mesh in meshes)
		{
			Limb limb = null;

			// Renderers matching none of these prefixes stay out of every limb.
			if (mesh.name.StartsWith("MESH HEAD")) limb = GetBodypart("Head");
			else if (mesh.name.StartsWith("MESH TORSO")) limb = GetBodypart("Torso");
			else if (mesh.name.StartsWith("MESH HAND")) limb = GetBodypart("Hands");
			else if (mesh.name.StartsWith("MESH LEGS")) limb = GetBodypart("Legs");
			else if (mesh.name.StartsWith("MESH FEET")) limb = GetBodypart("Feet");
			else if (mesh.name.StartsWith("MESH JACKET")) limb = GetBodypart("Jacket");
			else if (mesh.name.StartsWith("MESH BACK")) limb = GetBodypart("Back");

			if (limb != null)
			{
				limb.renderers.Add(mesh);
				// Only the first renderer found for each limb stays enabled.
				if (limb.renderers.Count > 1) mesh.enabled = false;
			}
		}
	}

	/// <summary>
	/// Returns the limb with this name or appends a new one, so limbs appear in the order their
	/// first mesh is met, after any set in the inspector.
	/// </summary>
	Limb GetBodypart (string name)
	{
		foreach (Limb limb in limbs)
		{
			if (StringUtility.Equals(limb.name, name)) return limb;
		}
		Limb bp = new Limb();
		bp.name = name;
		limbs.Add(bp);
		return bp;
	}

	void OnGUI ()
	{
		int x = 5;
		int y = 5;

		foreach (Limb limb in limbs)
		{
			GUI.color = Color.white;
			GUI.Label(new Rect(x, y, 100, 20), limb.name);
			// Buttons start 100 pixels right of the label and sit 30 pixels apart; x returns to 5
			// for each new row.
			x += 100;

			if (limb.renderers.Count > 0)
			{
				int index = 0;

				foreach (Renderer mesh in limb.renderers)
				{
					GUI.color = mesh.enabled ? Color.green : Color.white;

					if (GUI.Button(new Rect(x, y, 30, 20), index.ToString()))
					{
						if (mesh.enabled)
						{
							mesh.enabled = false;
						}
						else
						{
							// Showing one renderer hides its siblings, keeping at most one visible
							// per limb.
							foreach (Renderer mr in limb.renderers)
								if (mr != mesh) mr.enabled = false;
							mesh.enabled = true;
						}
						
						if(mesh.name == "MESH TORSO Test" && mesh.enabled)
						{
							GameObject oldCharactor = (this.gameObject.transform.FindChild("clothingTest")).gameObject;
							GameObject newCharactor = mesh.transform.parent.gameObject;
							
							Transform[] oldTransforms = oldCharactor.GetComponentsInChildren<Transform>();
							Transform[] newTransforms = newCharactor.GetComponentsInChildren<Transform>();
							
							List<Transform> matchList = new List<Transform>();
							
							SkinnedMeshRenderer smr = newCharactor.GetComponentInChildren<SkinnedMeshRenderer>();
							for (int i=0; i<newTransforms.Length; i++)
							{
								for (int k=0; k<oldTransforms.Length; k++)
								{
									if(oldTransforms[k]!=null && newTransforms[i]!=null && oldTransforms[k].name == newTransforms[i].name)
									{
										// Each new transform goes under the first old transform
										// with the same name and snaps onto it; the break stops at
										// that first match.
										newTransforms[i].parent = oldTransforms[k];
										newTransforms[i].localPosition = Vector3.zero;
										newTransforms[i].localRotation = Quaternion.identity;
										
										matchList.Add(newTransforms[i]);
										break;
									}
								}
							}
							
							// Logs the number of matched transforms beside the skinned mesh's bone
							// count.
							Debug.LogWarning(matchList.Count + " " + smr.bones.Length);
						}
					}
					x += 30;
					++index;
				}
			}

			y += 20;
			x = 5;
		}
	}
}
