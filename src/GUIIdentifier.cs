using UnityEngine;

/// <summary>
/// GUI element found by guiName; it starts hidden and refreshes its data each time it is shown.
/// </summary>
public abstract class GUIIdentifier : MonoBehaviour {
	//Used by the GUIManager to find the correct element.
	public string guiName = string.Empty;
	
	public abstract void PopulateDynamicData();
	
	private void Awake() {
		Display(false);
	}
	
	//Called to show/hide the element.
	public void Display(bool display) {
		// Deactivating the whole object also deactivates this component.
		gameObject.SetActiveRecursively(display);
		if (display) {
			PopulateDynamicData();
		}
	}
}
