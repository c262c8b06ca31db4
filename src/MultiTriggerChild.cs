/*
 * Forwards this object's trigger enter and exit events, with the other collider, to triggerParent
 * as named messages.
 */
using UnityEngine;

public class MultiTriggerChild : MonoBehaviour {
    public Transform triggerParent;

    void Awake (){
        if (triggerParent == null) {
            Debugger.LogError("MultiTriggerChild needs triggerParent assigned!");
        }
    }

    void OnTriggerEnter (Collider other){
        triggerParent.SendMessage ("MultiTriggerChildEnter", other);
    }

    void OnTriggerExit (Collider other){
        triggerParent.SendMessage ("MultiTriggerChildExit", other);
    }
}
