using UnityEngine;
using System.Collections;

/// <summary>
/// Set Render Queue based on Defined Material Value
/// Used for AngryNix mini game
/// </summary>

[AddComponentMenu("Effects/SetRenderQueue")]
[RequireComponent(typeof(Renderer))]
public class SetRenderQueue : MonoBehaviour
{
	public int[] queues;
	public int queue = 1;
	
	protected void Start()
	{
        // A missing renderer, material or queues array aborts everything, including the single
        // queue assignment.
        if (!GetComponent<Renderer>() || !GetComponent<Renderer>().sharedMaterial
                                      || queues == null)
        {
            return;
        }

        GetComponent<Renderer>().sharedMaterial.renderQueue = queue;

        // Stops at the shorter array; element 0 is the main material, so queues[0] overrides
        // queue.
        for (int i = 0; i < queues.Length && i < GetComponent<Renderer>().sharedMaterials.Length; ++i)
        {
            GetComponent<Renderer>().sharedMaterials[i].renderQueue = queues[i];
        }
 
	}
}
