/*
 * Pairs up the cells a player turns over: the first click is held, and a second with the same icon
 * uncovers both and lowers the pair count. A mismatch stays shown until a two-second timer calls
 * ResetHolds. Once no pairs remain, FinishGame is timed to announce "All Pairs Found".
 */
using UnityEngine;

public class MemoBoard : UIGrid
{
	private const float CellSize = 70f;

	private Vector2 mCenteringOffset;
	private MemoCell mHoldingA;
	private MemoCell mHoldingB;
	private int mRemainingPairs;

	public Vector2 centeringOffset
	{
		get { return mCenteringOffset; }
	}

	public void InitGrid()
	{
		mColumnWrap = mColumns;
		mExpectedColumns = mColumns;
		mExpectedRows = mRows;
		// Integer division: a 5 by 3 board gives 7 pairs, and the odd cell is the gap the
		// populator leaves.
		mRemainingPairs = mRows * mColumns / 2;
		mCenteringOffset = new Vector2(
			(widgetSize.x - (CellSize + padding.x) * mColumns) / 2f,
			(widgetSize.y - (CellSize + padding.y) * mRows) / 2f);
		base.OnPostSerialize();
	}

	public override void AdjustGrid()
	{
		mIsDirty = false;
	}

	public bool HoldThisForMe(MemoCell HoldingCell)
	{
		if (mHoldingA == null)
		{
			mHoldingA = HoldingCell;
			return true;
		}

		if (mHoldingA.icon == HoldingCell.icon)
		{
			mHoldingA.SetState(MemoCell.CellState.Uncovered);
			HoldingCell.SetState(MemoCell.CellState.Holding);
			HoldingCell.SetState(MemoCell.CellState.Uncovered);
			mRemainingPairs--;
			if (mRemainingPairs == 0)
			{
				TimerMessage.Get("FinishGame").Initialize(new TimerMessage.TimeExpired(FinishGame), 2f);
			}
			mHoldingA = null;
			mHoldingB = null;
			// Returning false keeps the clicking cell from setting itself to Holding over its new
			// Uncovered state.
			return false;
		}

		mHoldingB = HoldingCell;
		TimerMessage.Get("ResetMemoHolds").Initialize(new TimerMessage.TimeExpired(ResetHolds), 2f);
		eventHandling = 0u;
		return true;
	}

	public void FinishGame()
	{
		NotificationService<string>.Notify("All Pairs Found", NotificationMode.DONT_REQUIRE_LISTENER.ToString());
	}

	public void ResetHolds()
	{
		mHoldingA.SetState(MemoCell.CellState.Hidden);
		mHoldingB.SetState(MemoCell.CellState.Hidden);
		mHoldingA = null;
		mHoldingB = null;
		eventHandling = 1u;
	}
}
