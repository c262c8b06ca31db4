using UnityEngine;

/// <summary>
/// Passes its renderer's OnBecameVisible and OnBecameInvisible on to the objects above it, whose
/// scripts have no renderer of their own to get them from.
/// </summary>
public class VisibleNotify : MonoBehaviour
{
	void OnBecameVisible()
	{
		NotifyParents("OnBecameVisible");
	}

	void OnBecameInvisible()
	{
		NotifyParents("OnBecameInvisible");
	}

	private void NotifyParents(string message)
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			t.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
