/*
 * Heads-up display for the throwing minigame. OnInit finds ten face icons and the ammo icons by
 * numbered widget name. setUI then shows one face per target, marked hit or not, and one ammo icon
 * per remaining projectile, redrawing only when an input changes. The cancel button hides
 * everything and forwards to the callback stored by SetCallBack.
 */
using UnityEngine;

public class ThrowingGameUI : BaseMiniGameUI
{
  	private const int mFaceCount = 10;
  	private const string mFaceImageName = "Missed";
  	private const string mAmmoImageName = "IconPlace";
  	
	UISubPicture[] mFace;
	UISubPicture[] mAmmo;
  	
    /// <summary>
    /// 28 widgets are looked up, but OnInit lowers this to 20 after compacting the array.
    /// </summary>
    int mAmmoCount = 28;
    int mLastState;
    int mLastTargets, mLastAlive, mLastProjectiles;
	string initFace = "Icon Miss";
    string hitedFace = "Icon Hit";
    
    public delegate void OnClickButton(object parms);
	private OnClickButton mCancelFunc;

    public ThrowingGameUI(string layoutName, string skinName, string rootNameOfLayout, string playerName)
	: base(layoutName, skinName, rootNameOfLayout, playerName)
    {}

    protected override bool OnInit()
    {
		base.OnInit();
        // A missing root or any missing numbered widget makes initialisation fail.
        if( rootWidget == null )
        {
        	return false;
        }
        
        mFace = new UISubPicture[mFaceCount];
        mAmmo = new UISubPicture[mAmmoCount];
        
        string name;
        
		for(int i=0; i<mFaceCount; ++i)
		{
			name = mFaceImageName + (i+1);
			mFace[i] = rootWidget.FindWidget( name ) as UISubPicture;
			if( mFace[i] == null )
			{
				Debug.LogError("ERROR! UI Loading "+name);
				return false;
			}	
		}
		for(int i=0; i<mAmmoCount; ++i)
		{
			name = mAmmoImageName + (i+1);
			mAmmo[i] = rootWidget.FindWidget( name ) as UISubPicture;
			if( mAmmo[i] == null )
			{
				Debug.LogError("ERROR! UI Loading "+name);
				return false;
			}
			// Every ammo widget starts hidden, including those later left out of the array.
			mAmmo[i].visible = false;
		}
		
		for(int i=0; i<mFaceCount; ++i)
		{
		    // Copies slots 14 to 23 into slots 10 to 19, so the 20 used slots hold IconPlace1 to
		    // IconPlace10 and IconPlace15 to IconPlace24; IconPlace11 to 14 and 25 to 28 remain
		    // hidden.
		    mAmmo[mFaceCount+i]=mAmmo[14+i];
		}
		mAmmoCount = 20;
		
        ShowAll(false);
        
        mInstructionsLifeTime = 6f;
        
        return true;
    }

    public override void ShowAll(bool visible)
    {
        for (int i = 0; i < mFaceCount; ++i)
        {
            mFace[i].visible = visible;
        }
        for (int i = 0; i < mAmmoCount; ++i)
        {
            mAmmo[i].visible = visible;
        }
    }
    
    internal void setUI(int targetsTotal, int aliveTargets, int projectiles, int sec)
    {
    	if(mFace == null || mAmmo == null)
		{
			return;
		}

		// The sum together with the three drawn values forms the change key, so any change of
		// input triggers the redraw.
		int state = targetsTotal+aliveTargets+projectiles+sec;

		if( state != mLastState || targetsTotal != mLastTargets || aliveTargets != mLastAlive || projectiles != mLastProjectiles)
		{
			for(int i = 0; i < mFaceCount; i++)
			{
				// Faces from aliveTargets on show the hit icon: with 5 targets and 3 alive, faces
				// 0 to 4 are visible, 0 to 2 show Icon Miss, and 3 and 4 show Icon Hit.
				mFace[i].visible = (i < targetsTotal);
				
				if( i >= aliveTargets)
				{
					mFace[i].SetFace(hitedFace, true);
				}
				else
				{
					mFace[i].SetFace(initFace, true);	
				}
			}
			
			for(int i = 0; i < mAmmoCount; ++i)
			{
				// With 7 projectiles, slots 0 to 6 are shown and 7 to 19 hidden.
				mAmmo[i].visible = (i < projectiles);
			}
			
			mLastState = state;
			mLastTargets = targetsTotal;
			mLastAlive = aliveTargets;
			mLastProjectiles = projectiles;
		}
    }
    
    public void OnClick_Cancel(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
    {
		ShowAll( false );
        if (mCancelFunc != null)
		{
			mCancelFunc(null);
		}
    }
	
	/// <summary>
	/// Only the cancel callback is stored; play and go are not kept.
	/// </summary>
	public void SetCallBack(OnClickButton play, OnClickButton cancel, OnClickButton go) 
	{ 
		mCancelFunc = cancel; 
	}

    public override void OnWinGame()
    {
        base.OnWinGame();
    }

    public override void OnEndGame()
    {
        base.OnEndGame();
    }

    public override void OnUnload()
    {
        base.OnUnload();
    }

    public override void OnRestartGame()
    {
        base.OnRestartGame();
    }
}
