using UnityEngine;

/// <summary>
/// The HUD's emote dock: the emote buttons come with the layout, and the dock's shift buttons
/// scroll through them a column at a time.
/// </summary>

public class USPopulateEmoteGrid : USPopulateGrid
{
	protected override void OnFinishedLoading(object param)
	{
		InitGrid();
	}

	protected override void PopulateGrid()
	{
		mGrid.AdjustGrid();
	}

	/// <summary>
	/// Scroll by the given number of columns.
	/// </summary>

	public override void UpdateGrid(float amount)
	{
		mGrid.displayIndex += new Vector2(amount, 0f);
	}
}
