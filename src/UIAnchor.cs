using System;
using UnityEngine;

/// <summary>
/// UIAnchors are set by the UIParser depending on the alignment properties 
/// set in centerFrame where Anchor Offsets specified in lmb,tmb,rmb and bmb.
/// These properties determine relative mb and absolute mb
/// 
/// mb -> boundary offsets
/// </summary>
public class UIAnchor
{
	public float mRelative;
	public float mAbsolute;
	
	public UIAnchor()
	{
		mRelative = 0;
		mAbsolute = 0;
	}
	
	public UIAnchor (float absolute)
	{
		mRelative = 0;
		mAbsolute = absolute;
	}
	
	public UIAnchor (float relative, float absolute)
	{
		mRelative = relative;
		mAbsolute = absolute;
	}
	
	/// <summary>
	/// Returns true if either component differed, so callers can skip relayout when nothing
	/// changed.
	/// </summary>
	public bool Set (float relative, float absolute)
	{
		bool changed = false;
		
		if (mRelative != relative)
		{
			mRelative = relative;
			changed = true;
		}
		
		if (mAbsolute != absolute)
		{
			mAbsolute = absolute;
			changed = true;
		}
		
		return changed;
	}
	public override string ToString ()
	{
		return  System.String.Format("mRelative = {0} mAbsolute = {1}",mRelative,mAbsolute);
	}	
}
