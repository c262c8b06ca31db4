/*
 * Base component whose virtual Activate and Deactivate hooks do nothing.
 */
using UnityEngine;

public class NPCBaseScript : MonoBehaviour
{
	public bool isActive = false;

	public virtual void Activate()
	{
	}

	public virtual void Deactivate()
	{
		
	}
}
