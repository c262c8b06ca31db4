/*
 * Switches two kinds of GUI. Legacy MonoBehaviour screens are toggled by enabling the component
 * and are matched by exact runtime type. GUIIdentifier elements are matched by guiName and shown
 * or hidden through Display, with null entries skipped. When names repeat, ShowGui shows every
 * match, while GetGuiById returns the first.
 */
using System;
using UnityEngine;

public class GUIManager : MonoBehaviour
{
	public MonoBehaviour[] guiList;
	public GUIIdentifier[] nGuiList;
			
	public void CloseAll() {
		foreach(MonoBehaviour guiEntry in guiList) {
			guiEntry.enabled = false;
		}
		foreach (GUIIdentifier guiEntry in nGuiList) {
			if (guiEntry != null) {
				guiEntry.Display (false);
			}
		}
	}
	
	public void ShowGui(Type t) {
		foreach(MonoBehaviour guiEntry in guiList) {
			// Exact type comparison, so a subclass of t is not shown.
			if(guiEntry.GetType() == t) {
				guiEntry.enabled = true;
			}
		}
	}

	public void ShowGui(string guiId) {
		foreach(GUIIdentifier entry in nGuiList) {

			if(entry != null && entry.guiName == guiId) {
				entry.Display(true);
			}
		}
	}

	public GUIIdentifier GetGuiById(string guiId) {
		foreach(GUIIdentifier entry in nGuiList) {
			
			if(entry != null && entry.guiName == guiId) {
				return entry;
			}
		}
		return null;
	}
}
