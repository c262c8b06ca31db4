/*
 * Binds the jump game's layout widgets after the base UI loads. OnInit hides the main
 * side-scroller widget and caches the instructions window with its body and header text areas. It
 * reports failure on the first piece it cannot find. The other overrides defer to the base class,
 * and ShowAll does nothing.
 */
using UnityEngine;

public class JumpGameUI : BaseMiniGameUI
{
	private const string mIntroWindowName = "Instructions";
	private const string mIntroWindowTextName = "Body";
	private const string mIntroWindowCaptionName = "Header Text";
	
	private UIWidget	mIntroWindow = null;
	
	private UITextArea	mCaptionText = null;
	private UITextArea	mIntroText = null;
	
	public JumpGameUI(string layoutName, string skinName, string rootNameOfLayout, string playerName) : base(layoutName, skinName, rootNameOfLayout, playerName)
	{
	}
	
	protected override bool
	OnInit()
	{		
		base.OnInit();
		
		string widgetName = "microsidescroller";
		// A missing root skips every lookup but still reports success.
		if (rootWidget == null) return true;

		UIWidget JumpGameMainWidget = rootWidget.FindWidget(widgetName, true);
		if (JumpGameMainWidget == null)
		{
			Debug.LogError("ERROR! UI Loading " + widgetName);
			return false;
		}
					
		JumpGameMainWidget.visible = false;
		
		widgetName = mIntroWindowName;
		mIntroWindow = rootWidget.FindWidget(widgetName, true);
		if (mIntroWindow == null)
		{
			Debug.LogError("ERROR! UI Loading " + widgetName);
			return false;
		}
		
		widgetName = mIntroWindowTextName;
		// The as cast yields null for a widget of another type, so a wrong type fails the same way
		// as a missing name.
		mIntroText = rootWidget.FindWidget(widgetName, true) as UITextArea;
		if (mIntroText == null)
		{
			Debug.LogError("ERROR! UI Loading " + widgetName);
			return false;
		}
		
		widgetName = mIntroWindowCaptionName;
		mCaptionText = rootWidget.FindWidget(widgetName, true) as UITextArea;
		if (mCaptionText == null)
		{
			Debug.LogError("ERROR! UI Loading " + widgetName);
			return false;
		}

		return true;
	}

	public override void
	ShowAll(bool visible)
	{
	}
	
	public override void
	OnWinGame()
	{
		base.OnWinGame();
	}
	
	public override void
	OnEndGame()
	{
		base.OnEndGame();
	}
	
	public override void
	OnUnload()
	{
		base.OnUnload();
	}
	
	public override void
	OnRestartGame()
	{
		base.OnRestartGame();	
	}
	
	private bool
	OnMouseClick(KeyCode key, Vector2 pos)
	{
		// Accepts every click without acting on it.
		return true;
	}
}
