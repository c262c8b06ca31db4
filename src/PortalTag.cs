/*
 * Removes only this component from its object 0.3 seconds after Start.
 */
using UnityEngine;

public class PortalTag : MonoBehaviour
{
	void Start ()
	{
		Invoke ("DestroyAfter", 0.3f);
	}

	private void DestroyAfter ()
	{
		Destroy (this);
	}
}
