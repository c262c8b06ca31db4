/*
 * One card of the memory board. Hovering moves a hidden card to Highlighted and back, and a click
 * on a highlighted card asks the parent MemoBoard to hold it; the board later uncovers or hides
 * it. The shared Fruit and CellFace tables, filled by MemoGame, give the icon and card-face names.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemoCell : UISubPicture
{
	public enum CellState
	{
		Hidden = 0,
		Highlighted = 1,
		Holding = 2,
		Uncovered = 3,
	}

	public static Dictionary<uint, string> Fruit = new Dictionary<uint, string>();
	public static Dictionary<CellState, string> CellFace = new Dictionary<CellState, string>();

	private MemoBoard mBoard;
	private UISubPicture mIcon;
	private CellState mState;
	private int mIconID = -1;

	public uint icon
	{
		get { return (uint)mIconID; }
	}

	public override void OnPostSerialize()
	{
		base.OnPostSerialize();
		mBoard = (MemoBoard)parent;
		// The casts throw if the parent is not a MemoBoard or the first child is not a
		// UISubPicture.
		mIcon = (UISubPicture)children[0];
	}

	/// <summary>
	/// The face changes only for allowed moves: to Hidden from anything but Uncovered, to
	/// Highlighted from Hidden, to Holding from Highlighted, and to Uncovered from Holding. mState
	/// is updated either way.
	/// </summary>
	public void SetState(CellState NewState)
	{
		if (NewState == mState)
		{
			return;
		}

		switch (NewState)
		{
		case CellState.Hidden:
			if (mState != CellState.Uncovered)
			{
				SetFace(CellFace[NewState], true);
				mIcon.visible = false;
			}
			break;
		case CellState.Highlighted:
			if (mState == CellState.Hidden)
			{
				SetFace(CellFace[NewState], true);
				mIcon.visible = false;
			}
			break;
		case CellState.Holding:
			if (mState == CellState.Highlighted)
			{
				SetFace(CellFace[NewState], true);
				mIcon.visible = true;
			}
			break;
		case CellState.Uncovered:
			if (mState == CellState.Holding)
			{
				SetFace(CellFace[NewState], true);
				eventHandling = 0u;
			}
			break;
		}
		mState = NewState;
	}

	public void SetIcon(uint IconID)
	{
		if (!Fruit.ContainsKey(IconID))
		{
			Debug.LogError("Memotest game was trying to use an invalid fruit icon");
			return;
		}
		mIconID = (int)IconID;
		mIcon.SetFace(Fruit[IconID], true);
		mIcon.visible = false;
	}

	public override bool OnHover(bool isOverWidget)
	{
		if (isOverWidget)
		{
			if (mState == CellState.Hidden)
			{
				SetState(CellState.Highlighted);
			}
		}
		else if (mState == CellState.Highlighted)
		{
			SetState(CellState.Hidden);
		}
		return base.OnHover(isOverWidget);
	}

	public override bool OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (mState == CellState.Highlighted && mBoard.HoldThisForMe(this))
		{
			SetState(CellState.Holding);
		}
		return base.OnMouseClick(key, pos);
	}
}
