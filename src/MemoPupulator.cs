/*
 * Fills a MemoBoard with cells. After loading, the board's InitGrid sets counts and the centering
 * offset before the base InitGrid runs. PopulateGrid keeps one random fruit key per pair, doubles
 * the list and deals a random key to each cell, skipping the center when the cell count is odd.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemoPupulator : USPopulateGrid
{
	private const float CellSize = 70f;
	
	protected override void OnFinishedLoading( object param )
	{
		((MemoBoard)mGrid).InitGrid();
		InitGrid();
	}
	
	protected override void PopulateGrid()
	{
		MemoBoard board = (MemoBoard)mGrid;
		List<uint> icons = new List<uint>();
		int pairCount = (int)(mGrid.rows * mGrid.columns * 0.5f);

		icons.AddRange(MemoCell.Fruit.Keys);
		while (icons.Count > pairCount)
		{
			icons.RemoveAt(Random.Range(0, icons.Count));
		}
		// Appending the list to itself gives two of each kept key, so 7 keys become 14 for 14
		// cells.
		icons.AddRange(icons);

		UIWidget cell;
		int centerColumn = mGrid.columns / 2;
		int centerRow = mGrid.rows / 2;
		bool hasCenterGap = mGrid.columns * mGrid.rows % 2 != 0;
		bool passedCenter = false;

		for (int row = 0; row < mGrid.rows; row++)
		{
			for (int column = 0; column < mGrid.columns; column++)
			{
				if (hasCenterGap && column == centerColumn && row == centerRow)
				{
					passedCenter = true;
					continue;
				}

				mGrid.SerializeFrom(mGrid.gridItemTemplate);
				int childIndex = column + row * mGrid.columns;
				if (passedCenter)
				{
					// Cells after the skipped center were added one fewer, so the index steps back
					// by one.
					childIndex--;
				}
				cell = mGrid.children[childIndex];

				cell.name = "MemoCell " + column.ToString() + "-" + row.ToString();
				cell.position = new Vector2(
					column * (CellSize + mGrid.padding.x) + board.centeringOffset.x,
					row * (CellSize + mGrid.padding.y) + board.centeringOffset.y);

				int pick = Random.Range(0, icons.Count);
				((MemoCell)cell).SetIcon(icons[pick]);
				icons.RemoveAt(pick);
			}
		}
	}
}
