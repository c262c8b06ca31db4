/*
 * Marks a stare attack zone and tracks whether the local player is inside it, by counting enter
 * and exit events from child triggers that match the player by transform name.
 */
using UnityEngine;

public class RockMonsterStareAttack : MonoBehaviour 
{
	public string attackWarningEventName = string.Empty;
	public int attackIndex = 0;
	public Transform lookAtTarget;
	private int mChildrenInside = 0;
	
	public bool playerInside
	{
		// Each child the player is inside adds one, so overlapping children still read as inside
		// until every one of them has been left.
		get { return mChildrenInside == 0 ? false : true; }
	}
	
	private void Awake()
	{
		if (lookAtTarget == null)
			lookAtTarget = transform;
	}
	
	private void MultiTriggerChildEnter(Collider other)
    {
		if (IsMyPlayer(other))
        	mChildrenInside++;
	}
	
	private void MultiTriggerChildExit(Collider other)
    {
		if (IsMyPlayer(other))
        	mChildrenInside--;
	}
	
	private bool IsMyPlayer(Collider other)
	{
		if (PlayerController.Instance == null) return false;
		
		if (!string.IsNullOrEmpty(other.transform.name) && other.transform.name.Equals(PlayerController.Instance.transform.name))
			return true;
		else
			return false;
	}
}
