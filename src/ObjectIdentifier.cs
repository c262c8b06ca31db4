/*
 * Tags a scene object with an ObjectType category and an optional name. Static lookups find
 * objects by category: a check on one object, the first match in the scene, every match in the
 * scene, or every match under a given object. The scene-wide lookups call FindObjectsOfType, so
 * each call searches the whole scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectIdentifier : MonoBehaviour
{  
	public ObjectType objectType;
    public string ObjectName = string.Empty;

    public enum ObjectType
    {
        defaultDoor,
        defaultHouse,
        hallwayConnector,
        hallwayEndCap,
        starterRoom,
        mazeYard,
        yardSpawn,
        roomSpawn,
        exitToYardTrigger,
        room,
        yardMovable,
        roomFloor,
		PortPoint,  //used for linkage between zone exits and entrances
		defaultWindow,
		defaultFloor,
		defaultWallpaper,
		aquirium,
		fish
    };
	
	public static bool ObjectIsOfType (ObjectType obj, GameObject go)
	{	
		if ((go.GetComponent<ObjectIdentifier> () != null) && (go.GetComponent<ObjectIdentifier> ().objectType == obj))
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Returns whichever match FindObjectsOfType lists first, or null when there is none; with
	/// several matches the code does not choose among them.
	/// </summary>
	public static GameObject GetObjectOfType (ObjectType obj)
	{				
		ObjectIdentifier[] objs = (FindObjectsOfType (typeof (ObjectIdentifier))) as ObjectIdentifier[];
		
		for (int i=0; i<objs.Length; i++) {
			if (objs[i].objectType == obj) {
				return objs[i].gameObject;
			}
		}
		
		return null;
	}
	
	public static List<GameObject> GetObjectsOfType (ObjectType obj)
	{		
		ObjectIdentifier[] objs = (FindObjectsOfType (typeof (ObjectIdentifier))) as ObjectIdentifier[];
		
		List<GameObject> items = new List<GameObject>();
		for (int i=0; i<objs.Length; i++) {
			if (objs[i].objectType == obj) {
				items.Add(objs[i].gameObject);
			}
		}
		
		return items;
	}
		
	/// <summary>
	/// GetComponentsInChildren includes go itself, so go is returned too when it carries a matching
	/// tag.
	/// </summary>
	public static List<GameObject> GetObjectsOfTypeInChildren (ObjectType obj, GameObject go)
	{		
		ObjectIdentifier[] objs = go.GetComponentsInChildren<ObjectIdentifier> ();
		List<GameObject> items = new List<GameObject>();
		for (int i=0; i<objs.Length; i++) {
			if (objs[i].objectType == obj) {
				items.Add(objs[i].gameObject);
			}
		}
		
		return items;
	}	
}
