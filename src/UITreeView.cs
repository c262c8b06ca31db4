using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collapsible tree list. The root node itself is never drawn; only its children and their expanded
/// descendants take one line each, indented by one line height per level.
/// </summary>
public class UITreeView : UIWidget
{
	// Flag marking a node as expanded
	private const int FLAG_EXPANDED = int.MinValue;

	// Spacing between the lines
	protected int mPadding = 0;

	// First line to print
	protected int mStart = 0;

	// Object to print
	protected TreeNode mRoot = new TreeNode();

	// Tracks last click
	protected float mClickStamp = 0f;

	// Add some flashiness to it
	protected string mPrefix = "TreeView";

	// Dummy node to store the font data
	protected UILabel mDummy = new UILabel();
	
	// Pictures used for drawing
	protected UISubPicture mSelectPic = new UISubPicture();
	protected UISubPicture mPlusPic = new UISubPicture();
	protected UISubPicture mMinusPic = new UISubPicture();

	// Selection data
	protected TreeNode mSelection;

	/// <summary>
	/// The sub-pictures take this widget as parent so their regions resolve against the tree view's
	/// own region.
	/// </summary>
	public UITreeView()
	{
		mSelectPic.parent = this;
		mPlusPic.parent = this;
		mMinusPic.parent = this;
	}

	public UIFont font { get { return mDummy.font; }
		set { if (mDummy.font != value)
			{
				// Dirtying before and after the swap refreshes both the old font's batch and the
				// new one's.
				if (mDummy.font != null) SetDirty();
				mDummy.font = value;
				if (mDummy.font != null) SetDirty();
			}
		}
	}

	public UISkin skin { get { return mSelectPic.skin; }
		set { if (mSelectPic.skin != value)
			{
				if (mSelectPic.skin != null) SetDirty();
				// The plus and minus faces follow the prefix, so changing the skin re-resolves all
				// three faces together.
				mSelectPic.Set(value, "Generic Highlight");
				mPlusPic.Set(value, mPrefix + ": Plus");
				mMinusPic.Set(value, mPrefix + ": Minus");
				if (mSelectPic.skin != null) SetDirty();
			}
		}
	}

	public string prefix { get { return mPrefix; }
		set {
			// The prefix is only stored while a skin is set; with no skin the assignment is
			// ignored and the old prefix stays.
			if (skin != null && mPrefix != value)
			{
				mPrefix = value;
				mPlusPic.SetFace(mPrefix + ": Plus", false);
				mMinusPic.SetFace(mPrefix + ": Minus", false);
				SetDirty();
			}
		}
	}

	public Color backColor { get { return mSelectPic.backColor; }
		set { mSelectPic.backColor = value;
			mPlusPic.backColor = value;
			mMinusPic.backColor = value;
		}
	}

	public Color textColor { get { return mDummy.textColor; }
		set { mDummy.textColor = value; SetDirty(); }
	}

	public Color shadowColor { get { return mDummy.shadowColor; }
		set { mDummy.shadowColor = value; SetDirty(); }
	}

	public int padding
	{
		get { return mPadding; }
		set { if (mPadding != value) { mPadding = value; SetDirty(); } }
	}

	// Tree to work with
	public TreeNode tree
	{
		get { return mRoot; }
		// Replacing the tree clears the selection so it never points into a tree that is no longer
		// shown.
		set { mRoot = value; selection = null; }
	}

	// Selected node
	public TreeNode selection
	{
		get { return mSelection; }
		set { mSelection = value; OnValueChange(); SetDirty(); }
	}

	///////////////////////////////////////////////////////////////////////////

	protected Texture2D GetSkinTexture()
	{
		// Reading the texture falls back to the default skin, so this getter can assign a skin as
		// a side effect.
		if (skin == null) skin = UIManager.Instance.defaultSkin;
		return (skin != null) ? skin.texture : null;
	}

	///////////////////////////////////////////////////////////////////////////

	// Set the widget as dirty, forcing an update on it as soon as it's possible
	public override void SetDirty ()
	{
		// Mark the label's layer as dirty along with the texture
		if (font != null) OnDirty(layer + 1, font);

		Texture2D tex = GetSkinTexture();
		if (tex != null) OnDirty(tex);
	}

	// Notification -- Called when the referenced texture is changed
	public override void OnTextureChanged (Texture tex)
	{
		mSelectPic.OnTextureChanged(tex);
		mPlusPic.OnTextureChanged(tex);
		mMinusPic.OnTextureChanged(tex);
	}

	// Update the widget's state
	public override bool OnUpdate (bool dimensionsChanged)
	{
		// Defaults are filled in lazily here so a widget loaded without a font or skin still
		// draws.
		if (font == null) font = UIManager.Instance.defaultFont;
		if (skin == null) skin = UIManager.Instance.defaultSkin;

		mSelectPic.Update(mRegion, dimensionsChanged);
		return false;
	}

	// Get the number of lines the entire tree takes in total
	protected int CountLines (TreeNode root)
	{
		// Counts this node plus every line under it while it is expanded; a collapsed node counts
		// as 1 whatever its children.
		int lines = 1;

		if (root.flags.Get(FLAG_EXPANDED) && root.hasChildren)
		{
			foreach (TreeNode node in root.children)
				lines += CountLines(node);
		}
		return lines;
	}

	// Parameters for the symbol output function
	protected class TexParams
	{
		public List<UIQueue.Vertex> verts;
		public Texture tex;
		public TreeNode root;
		public Vector2 v0;
		public Vector2 v1;
		public int start;
	}

	// Function called to print the lines
	protected void _PrintSymbols (TexParams p)
	{
		float lineHeight = font.size;
		TreeNode root = p.root;

		// A line is only emitted when it fits completely; partially visible lines at the bottom
		// are dropped.
		if (p.v0.y + lineHeight <= p.v1.y)
		{
			if (p.start > 0)
			{
				// Skip this line
				p.start--;
			}
			else
			{
				// Print the current node
				if (root == mSelection)
				{
					UIRegion subRegion = mSelectPic.region;
					subRegion.SetTop(0f, p.v0.y);
					subRegion.SetBottom(0f, p.v0.y+lineHeight);
					subRegion.Update(region);

					// Output the current symbol
					mSelectPic.OnFill(layer, p.tex, p.verts);
				}

				// Output the "Plus" or "Minus" symbol
				if (root.hasChildren)
				{
					// p.root still equals root here, since p.root is only reassigned further down
					// when recursing into children.
					if (p.root.flags.Get(FLAG_EXPANDED))
					{
						UIRegion subRegion = mMinusPic.region;
						subRegion.SetTop(0f, p.v0.y);
						subRegion.SetBottom(0f, p.v0.y+lineHeight);
						subRegion.SetLeft(0f, p.v0.x);
						subRegion.SetRight(0f, p.v0.x+lineHeight);
						subRegion.Update(region);

						// Output the current symbol
						mMinusPic.OnFill(layer, p.tex, p.verts);
					}
					else
					{
						UIRegion subRegion = mPlusPic.region;
						subRegion.SetTop(0f, p.v0.y);
						subRegion.SetBottom(0f, p.v0.y+lineHeight);
						subRegion.SetLeft(0f, p.v0.x);
						subRegion.SetRight(0f, p.v0.x+lineHeight);
						subRegion.Update(region);

						// Output the current symbol
						mPlusPic.OnFill(layer, p.tex, p.verts);
					}
				}

				// Move to the next line
				p.v0.y += lineHeight + mPadding;
			}

			// Print the child nodes
			if (root.hasChildren && p.root.flags.Get(FLAG_EXPANDED))
			{
				// Children are indented by one line height, the width of the plus/minus box; the
				// indent is undone after the loop.
				p.v0.x += lineHeight;

				// If the indented column no longer fits horizontally, the whole subtree is
				// skipped, including its lines.
				if (p.v0.x + lineHeight <= p.v1.x)
				{
					foreach (TreeNode child in root.children)
					{
						// Skip printing on lines that are clipped out
						if (p.v0.y + (lineHeight) > p.v1.y) break;
						p.root = child;
						_PrintSymbols(p);
					}
				}
				p.v0.x -= lineHeight;
			}
		}
	}

	// Parameters for the text output function
	protected class FontParams
	{
		public List<UITextQueue.Entry> entries;
		public TreeNode root;
		public Vector2 v0;
		public Vector2 v1;
		public int start;
	}

	// Function called to print the lines
	protected void _PrintText (FontParams p)
	{
		float lineHeight = font.size;
		TreeNode root = p.root;

		if (p.v0.y + lineHeight <= p.v1.y)
		{
			// Text starts one line height to the right so it sits after the plus/minus box drawn
			// by _PrintSymbols.
			p.v0.x += lineHeight;

			if (p.start > 0)
			{
				// Skip this line
				p.start--;
			}
			else
			{
				// Print the current node
				mDummy.text = root.tag;
				// This layout must stay in step with _PrintSymbols so text and highlight rows line
				// up.
				mDummy.region.SetRect(p.v0.x, p.v0.y, p.v1.x - p.v0.x, lineHeight);
				mDummy.region.Update(region);
				mDummy.OnFill(0, font, p.entries);

				// Move to the next line
				p.v0.y += lineHeight + mPadding;
			}

			// Print the child nodes
			if (root.hasChildren && p.root.flags.Get(FLAG_EXPANDED) && p.v0.x + lineHeight <= p.v1.x)
			{
				foreach (TreeNode child in root.children)
				{
					// Skip text printing on lines that are clipped out
					if (p.v0.y + (lineHeight) > p.v1.y) break;
					p.root = child;
					_PrintText(p);
				}
			}
			p.v0.x -= lineHeight;
		}
	}

	// Function called to find the node the click occurred on
	protected TreeNode _GetNode (FontParams p, float y)
	{
		float lineHeight = font.size;
		float totalHeight = lineHeight + mPadding;
		TreeNode root = p.root;

		// The walk mirrors _PrintText, skipping mStart lines so hit-testing matches what is on
		// screen.
		if (p.v0.y + lineHeight <= p.v1.y)
		{
			if (p.start > 0)
			{
				// Skip this line
				p.start--;
			}
			else
			{
				// Lines only move downward, so a y above the current line can't match anything
				// later; stop early.
				if (y < p.v0.y)
				{
					return null;
				}
				else if (y <= p.v0.y + totalHeight)
				{
					// Shrinking v1.y stops further searching once a hit is found.
					p.v1.y = p.v0.y + lineHeight;
					return root;
				}
				// Move to the next line
				p.v0.y += totalHeight;
			}

			// Search the child nodes
			if (root.hasChildren && p.root.flags.Get(FLAG_EXPANDED))
			{
				foreach (TreeNode child in root.children)
				{
					// Skip lines that are clipped out
					if (p.v0.y + (lineHeight) > p.v1.y) break;
					p.root = child;
					TreeNode node = _GetNode(p, y);
					if (node != null) return node;
				}
			}
		}
		return null;
	}

	///////////////////////////////////////////////////////////////////////////

	// Make sure we're not on a line that doesn't exist -- you can't scroll down infinitely
	protected void ClampStart()
	{
		// The scroll limit is the last visible line; with 5 lines, mStart is capped at 4.
		int lines = 0;
		foreach (TreeNode node in mRoot.children) lines += CountLines(node);

		if (lines > 0)
		{
			if (mStart >= lines) mStart = lines - 1;
		}
		else mStart = 0;
	}

	// Object will be drawn -- queue the triangles
	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		// With no children the tree has nothing to show, so no layer is filled.
		if (tex == null || !mRoot.hasChildren) return;

		// Get the skin and texture to verify the fill
		Texture2D texture = GetSkinTexture();

		// If the current layer is right and the texture is correct
		if (currentLayer == layer && tex == texture)
		{
			ClampStart();

			TexParams p = new TexParams();
			p.verts = verts;
			p.tex = tex;
			p.v0.x = 0;
			p.v0.y = 0;
			p.v1.x = mRegion.calculatedWidth;
			p.v1.y = mRegion.calculatedHeight;
			p.start = mStart;

			// Print each root node
			foreach (TreeNode node in mRoot.children)
			{
				p.root = node;
				_PrintSymbols(p);
			}
		}
	}

	// Object will be drawn -- queue the triangles
	public override void OnFill (int currentLayer, UIFont ptr, List<UITextQueue.Entry> entries)
	{
		// Text goes on the layer above the pictures so labels draw over the selection highlight.
		if (mRoot.hasChildren && currentLayer == (layer + 1) && font == ptr)
		{
			ClampStart();

			FontParams p = new FontParams();
			p.entries = entries;
			p.v0.x = 0;
			p.v0.y = 0;
			p.v1.x = mRegion.calculatedWidth;
			p.v1.y = mRegion.calculatedHeight;
			p.start = mStart;

			// Print each root node
			foreach (TreeNode node in mRoot.children)
			{
				p.root = node;
				_PrintText(p);
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////

	// Mouse scroll event notification
	public override bool OnMouseScroll (float delta)
	{
		if (font != null)
		{
			// One scroll unit moves 10 lines; a delta of 0.3 moves 3 lines, clamped at 0. The
			// bottom limit is left to ClampStart on the next fill.
			float line = mStart - delta * 10f;
			if (line < 0f) line = 0f;
			mStart = Mathf.RoundToInt(line);

			SetDirty();
		}
		else mStart = 0;
		return base.OnMouseScroll(delta);
	}

	// Mouse double-click notification
	public override bool OnDoubleClick (KeyCode key, Vector2 pos)
	{
		if (font != null && mRoot.hasChildren)
		{
			FontParams p = new FontParams();
			p.v0.y = 0;
			p.v1.y = mRegion.calculatedHeight;
			p.start = mStart;

			foreach (TreeNode node in mRoot.children)
			{
				p.root = node;
				// The mouse y is turned into widget-local units to match the coordinates the
				// hit-test uses.
				TreeNode test = _GetNode(p, Mouse.Instance.position.y / UIManager.Instance.resolutionScale - mRegion.calculatedTop);

				// Double-clicking a leaf changes nothing and is not consumed.
				if (test != null && test.hasChildren)
				{
					test.flags.Set(FLAG_EXPANDED, !test.flags.Get(FLAG_EXPANDED));
					SetDirty();
					return true;
				}
			}
		}
		return false;
	}

	// Mouse click notification
	public override bool OnMouseClick (KeyCode key, Vector2 pos)
	{
		if (font != null && mRoot.hasChildren)
		{
			FontParams p = new FontParams();
			p.v0.y = 0;
			p.v1.y = mRegion.calculatedHeight;
			p.start = mStart;

			TreeNode node = null;

			// If the click happened on a node
			if (key == KeyCode.Mouse0)
			{
				foreach (TreeNode root in mRoot.children)
				{
					p.root = root;
					node = _GetNode(p, Mouse.Instance.position.y / UIManager.Instance.resolutionScale - mRegion.calculatedTop);

					if (node != null)
					{
						selection = node;
						break;
					}
				}
				// A left click on empty space clears the selection; other buttons leave it alone.
				if (node == null) selection = null;
			}
		}
		return base.OnMouseClick(key, pos);
	}

	// Save the widget to file
	public override void OnSerializeTo (TreeNode root)
	{
		// The default prefix is not written, so files only hold it when it was changed.
		if (mPrefix != "TreeView") root.AddChild("Prefix", mPrefix);
		if (skin != null) root.AddChild("Skin", skin.name);
		if (font != null) root.AddChild("Font", font.name);
		root.AddChild("Padding", mPadding);
		root.AddChild("Back Color", backColor);
		root.AddChild("Text Color", textColor);
		root.AddChild("Shadow Color", shadowColor);
	}
	
	// Load the widget from file
	public override bool OnSerializeFrom (TreeNode node)
	{
		// With no skin set yet the prefix is stored directly, so the skin picks it up when it is
		// loaded.
		if		(node.TagIs("Prefix"))	{ if (skin == null) mPrefix = node.AsString(); else prefix = node.AsString(); }
		else if (node.TagIs("Skin"))	skin = UIManager.Instance.GetSkin(node.AsString());
		else if (node.TagIs("Font"))	font = UIManager.Instance.GetFont(node.AsString());
		else if (node.TagIs("Padding"))	padding = node.AsInt();
		else if (node.TagIs("Back Color"))	backColor = node.AsColor();
		else if (node.TagIs("Text Color"))	textColor = node.AsColor();
		else if (node.TagIs("Shadow Color"))shadowColor = node.AsColor();
		else return false;
		return true;
	}
}
