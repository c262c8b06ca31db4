/*
 * Finds and caches the NPCController of another NPC whose NPCName matches otherNPCName, excluding
 * this object. The scene search runs only while nothing is cached and a name is set. A failed
 * lookup therefore repeats on every call, and the first match found wins.
 */
using UnityEngine;

public class TriggerNPCTask : MonoBehaviour 
{
    public string otherNPCName = string.Empty;

    private NPCController mOtherNPCController = null;

	public NPCController GetOtherNPCController()
    {
        if (mOtherNPCController == null && otherNPCName != string.Empty)
        {
            NPCName[] npcNames = GameObject.FindObjectsOfType(typeof(NPCName)) as NPCName[];
            
            foreach(NPCName npc in npcNames)
            {
                if (npc.NPCname == otherNPCName && npc.gameObject != this.gameObject)
                {
                    mOtherNPCController = npc.gameObject.GetComponent<NPCController>();
                    break;
                }
            }
        }
        
        return mOtherNPCController;        
    }
}
