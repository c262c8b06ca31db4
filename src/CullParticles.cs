/*
 * At start, copies the public distances into the per-layer cull distances of this object's camera.
 * Lampposts feeds layers 1 and 28, and each other field feeds one layer.
 */
using UnityEngine;

public class CullParticles : MonoBehaviour
{
	
	public int Clouds;
	public int Trees;
	public int Buildings;
	public int Bushes;
	public int Boardwalk;
	public int Lampposts;
	public int Fences;
	public int Particles;
	public int Water;
	public int NPCs;
	
	private void Start()
	{
		var distances = gameObject.GetComponent<Camera>().layerCullDistances;
		distances[1] = Lampposts;
		distances[23] = Clouds;
		distances[24] = Trees;
		distances[25] = Buildings;
		distances[26] = Bushes;
		distances[27] = Boardwalk;
		distances[28] = Lampposts;
		distances[29] = Fences;
		distances[30] = Particles;
		distances[31] = Water;
		distances[9] = NPCs;
		
		// Writing the array back is what applies the edited distances to the camera.
		gameObject.GetComponent<Camera>().layerCullDistances = distances;
	}
}
