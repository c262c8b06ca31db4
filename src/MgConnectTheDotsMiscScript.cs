using UnityEngine;

/// <summary>
/// Holds no state; every method is empty or returns a constant.
/// </summary>
public class MgConnectTheDotsMiscScript : MonoBehaviour 
{
	// Use this for initialization
	void Awake ()
	{
	
	}
	
	private bool SetupAvatarRotation()
	{
		return true;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnDestroy()
	{
	}
}
