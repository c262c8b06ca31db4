/*
 * Keeps this object across scene loads and records it in the shared static list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DontDestroyController : MonoBehaviour {
    public static List<GameObject> list = new List<GameObject>();
	void Start () {
		list.Add(gameObject);
		DontDestroyOnLoad(gameObject);
	}
}
