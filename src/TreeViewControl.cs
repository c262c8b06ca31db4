using UnityEngine;

/// <summary>
/// Tree of TreeViewItems drawn with the immediate-mode GUI in a box at X, Y of Width by Height:
/// a toggle per node expands it, a click on its header selects it, and its state marks follow
/// the header in their colours.
/// </summary>

public class TreeViewControl : MonoBehaviour
{
	// Height of one row and indent of one level, in pixels
	const float cRowHeight = 20f;
	const float cIndent = 16f;

	// Whether the control was added with the menu's example content
	public bool example = true;

	// Whether the tree is drawn in the running game
	public bool DisplayOnGame = false;

	public float Width = 300f;
	public float Height = 300f;
	public float X = 0f;
	public float Y = 0f;

	public TreeViewItem RootItem = new TreeViewItem(null);
	public TreeViewItem SelectedItem;

	float mRow;

	void OnGUI()
	{
		if (!DisplayOnGame) return;

		GUI.Box(new Rect(X, Y, Width, Height), string.Empty);
		GUI.BeginGroup(new Rect(X, Y, Width, Height));
		mRow = 0f;
		DrawItem(RootItem, 0);
		GUI.EndGroup();
	}

	void DrawItem(TreeViewItem item, int level)
	{
		float x = level * cIndent;
		float y = mRow * cRowHeight;
		mRow += 1f;

		item.IsExpanded = GUI.Toggle(new Rect(x, y, cIndent, cRowHeight), item.IsExpanded, string.Empty);

		string header = item.IsChecked ? item.Header + " *" : item.Header;
		if (GUI.Button(new Rect(x + cIndent, y, Width - x - cIndent, cRowHeight), header)) SelectedItem = item;

		// State marks after the header
		Color color = GUI.color;
		float markX = Width - cIndent * item.AdditionalStateVariables.Count;
		foreach (TreeViewItem.TreeItemAdditionalState state in item.AdditionalStateVariables)
		{
			GUI.color = StateColor(state);
			GUI.Label(new Rect(markX, y, cIndent, cRowHeight), "#");
			markX += cIndent;
		}
		GUI.color = color;

		if (item.IsExpanded)
		{
			foreach (TreeViewItem child in item.Items) DrawItem(child, level + 1);
		}
	}

	static Color StateColor(TreeViewItem.TreeItemAdditionalState state)
	{
		switch (state)
		{
			case TreeViewItem.TreeItemAdditionalState.GREEN: return Color.green;
			case TreeViewItem.TreeItemAdditionalState.YELLOW: return Color.yellow;
			case TreeViewItem.TreeItemAdditionalState.RED: return Color.red;
			case TreeViewItem.TreeItemAdditionalState.PINK: return new Color(1f, 0.6f, 0.8f, 1f);
			case TreeViewItem.TreeItemAdditionalState.ORANGE: return new Color(1f, 0.6f, 0f, 1f);
			case TreeViewItem.TreeItemAdditionalState.PURPLE: return new Color(0.6f, 0.2f, 0.8f, 1f);
			case TreeViewItem.TreeItemAdditionalState.MAGENTA: return Color.magenta;
			default: return Color.clear;
		}
	}
}
