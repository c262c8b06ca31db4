/*
 * Runs a mini-game that only keeps a score. GetPoint adds to a counter, and the IMGUI pass draws
 * an exit button with the running total below it; the other lifecycle hooks are empty.
 */
using UnityEngine;

public class IceCreamMiniGame : BaseMiniGame
{
	private int mGetPoint = 0;
	
	public override void
	OnFixedUpdate()
	{
	}
		
	public override void
	OnUpdate()
	{
	}
	
	public override void
	OnLateUpdate()
	{
	}
	
	public override void
	OnOnGUI()
	{
		if (GUI.Button(new Rect(50, 30, 150, 50), "EXIT GAME"))
		{
			MiniGameManager.Instance.ExitGame(null);
		}
		
		GUI.Label(new Rect(50, 100, 150, 20), mGetPoint.ToString());
	}
	
	public override void
	EnterGame (params object[] args)
	{	
	}
	
	public override void
	StartGame (params object[] args)
	{	 
	}

	public override void
	ReStartGame(params object[] args)
	{
	}
	
	public override void
	GetPoint(params object[] args)
	{
		// args[0] must be a boxed int. A boxed float throws instead of being converted, and an
		// empty call also throws.
		mGetPoint += (int)args[0];
	}
	
	public override void
	WinGame(params object[] args)
	{
	}
	
	public override void
	TieGame(params object[] args)
	{
	}

	public override void
	LoseGame(params object[] args)
	{	 
	}
	
	public override void
	EndGame(params object[] args)
	{
	}
	
	public override void
	ExitGame(params object[] args)
	{
	}

	// Custom protocol with some Script. 
	public override void
	CallAnyFunc(params object[] args)
	{
	}

}
