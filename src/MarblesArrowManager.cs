/*
 * Exposes a static moving flag through IsArrowMoving; since the flag is static, it can be read and
 * set without an instance.
 */
using UnityEngine;


public class MarblesArrowManager : MarblesSingleton<MarblesArrowManager>
{
	public static bool mMoving = false;

	public MarblesArrowManager()
	{
	
	}
	
	public bool IsArrowMoving()
	{
		return mMoving;		
	}
	
	public void OnStart()
	{
	}

	public void OnUpdate()
	{
	}
}
