using UnityEngine;

public class CullingObjects : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Logs each visibility change of this object's renderer, tagged with the object name.
	/// </summary>
	void OnBecameInvisible () 
	{
		print ("------------->>   OnBecameInvisible " + gameObject.name);
	}
	
	void OnBecameVisible () 
	{
		print ("------------->>   OnBecameVisible " + gameObject.name);
	}
}
