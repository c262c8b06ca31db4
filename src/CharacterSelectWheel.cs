using UnityEngine;

/// <summary>
/// All methods have empty bodies, so the component has no runtime effect.
/// </summary>
public class CharacterSelectWheel : MonoBehaviour {
	private int characterNumber;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	private void RotateWheel()
	{
	
	}
}
