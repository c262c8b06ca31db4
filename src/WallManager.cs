using UnityEngine;

/// <summary>
/// Both Unity messages are empty, so the component has no runtime effect.
/// </summary>
public class WallManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
	
	}
}
