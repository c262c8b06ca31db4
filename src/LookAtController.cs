/*
 * Adds or removes a LookAtSimple component on scene objects found by name, and points its
 * CharacterCamera at a second named object. After the first enable, OnEnable applies this from the
 * two fields.
 */
using UnityEngine;

public class LookAtController : MonoBehaviour
{
		public GameObject target;
		public GameObject lookingObject;
		private bool first = true;
		public LookAtController ()
		{
		}

		public void StartLookAtObject (string ObjectAndLookAtObject)
		{
				// At most two parts are made, so any further "|" stays in the target name.
				string[] objs = ObjectAndLookAtObject.Split (new string[] { "|" }, 2, System.StringSplitOptions.None);
				var ob = GameObject.Find (objs [0]);
				if (ob != null) {
						var looker = ob.GetComponent<LookAtSimple> ();
						if (looker == null)
								looker = ob.AddComponent<LookAtSimple> ();
						var looktarget = GameObject.Find (objs [1]);
						// If the target is not found, any earlier CharacterCamera is kept.
						if (looktarget != null)
								looker.CharacterCamera = looktarget.transform;
				}
		}

		public void StopLookAtObject (string Object)
		{
				var ob = GameObject.Find (Object);
				if (ob != null) {
						var looker = ob.GetComponent<LookAtSimple> ();
						if (looker != null) {
								DestroyImmediate (looker);
						}
				}
		}

		public void OnEnable ()
		{
				// The first enable is skipped, so the fields act only when the component is
				// enabled again.
				if (first) {
						first = false;
						return;
				}
				if (lookingObject != null && target != null) {
						StartLookAtObject (lookingObject.name + "|" + target.name);
				} else if (lookingObject != null && target == null) {
						StopLookAtObject (lookingObject.name);
				}
		}
}
