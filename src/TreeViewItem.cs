using System.Collections.Generic;

/// <summary>
/// Node of a TreeViewControl: a header, the data it stands for, its child nodes, and coloured
/// state marks shown after the header. Expanding or collapsing it raises onExpandedChanged.
/// </summary>

public class TreeViewItem
{
	public enum TreeItemAdditionalState
	{
		BLANK,
		GREEN,
		YELLOW,
		RED,
		PINK,
		ORANGE,
		PURPLE,
		MAGENTA,
	}

	public delegate void ExpandedChangedHandler(TreeViewItem item);

	public event ExpandedChangedHandler onExpandedChanged;

	public string Header = string.Empty;
	public object DataContext;
	public bool IsChecked;
	public TreeViewItem Parent;
	public List<TreeViewItem> Items = new List<TreeViewItem>();
	public List<TreeItemAdditionalState> AdditionalStateVariables = new List<TreeItemAdditionalState>();

	bool mIsExpanded;

	public TreeViewItem(TreeViewItem parent)
	{
		Parent = parent;
	}

	public bool IsExpanded
	{
		get { return mIsExpanded; }
		set
		{
			if (mIsExpanded != value)
			{
				mIsExpanded = value;
				if (onExpandedChanged != null) onExpandedChanged(this);
			}
		}
	}

	public TreeViewItem AddItem(string header, bool isExpanded, bool isChecked)
	{
		TreeViewItem item = new TreeViewItem(this);
		item.Header = header;
		item.mIsExpanded = isExpanded;
		item.IsChecked = isChecked;
		Items.Add(item);
		return item;
	}

	public bool HasChildItems()
	{
		return Items.Count > 0;
	}
}
