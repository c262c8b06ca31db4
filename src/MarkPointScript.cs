/*
 * Each frame, moves this object to the scene point under the mouse or first touch, after first
 * holding the pointer inside a band of the screen.
 */
using UnityEngine;

public class MarkPointScript : MonoBehaviour
{
	
	public Camera MgameCamera;
	public float MaxDistance = 0.61f;
	public float MinDistance = 0.37f;
	public float height = 0.005f;

	void Start()
	{

		if (MgameCamera == null)
		{
			Debug.LogError("Camera for MarkPointScript is null!");
		}

	}

	void Update()
	{
		// No move while the pointer is over a UI widget, so clicks on the interface leave the
		// marker where it is.
		if (UIManager.Instance.widgetUnderMouse != null) return;

		Vector3 ScreenMousePos = Vector3.zero;
		if (!Input.touchSupported) {
			ScreenMousePos = Input.mousePosition;
		} else {
			if (Input.touches.Length > 0)
				ScreenMousePos = new Vector3 (Input.touches [0].position.x, Input.touches [0].position.y);
			else 
				return;

		}
		// Holds the ray inside a horizontal band: on a 1000-pixel-high screen, the default
		// fractions keep y between 370 and 610.
		ScreenMousePos.y = Mathf.Min (Screen.height * MaxDistance, ScreenMousePos.y);
		ScreenMousePos.y = Mathf.Max (Screen.height * MinDistance, ScreenMousePos.y);
		ScreenMousePos.x = Mathf.Min (Screen.width, ScreenMousePos.x);
		ScreenMousePos.x = Mathf.Max (0, ScreenMousePos.x);

		RaycastHit MouseHit;
		if (this.MgameCamera != null && Physics.Raycast (this.MgameCamera.ScreenPointToRay (ScreenMousePos), out MouseHit, 300, LayerMask.NameToLayer ("Everything"))) {
			// Lifted by height so the marker sits just above the hit surface.
			transform.position = MouseHit.point + Vector3.up * height;
		}
	}
}
