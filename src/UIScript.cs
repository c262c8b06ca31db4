/*
 * Base class for behaviours attached to a widget. Init binds the owner once and calls OnInit, and
 * the many On* hooks are empty defaults for subclasses to override. SerializeFrom passes each
 * child node to OnSerializeFrom.
 */
using UnityEngine;

public class UIScript
{
	// Event handling values UIManager gives its own widgets, in UIWidget.EventHandling's terms:
	// the cursor is never hit, the root only passes hits to its children, and a frame that takes
	// every event itself counts as modal.
	public enum EventHandling
	{
		Ignore = UIWidget.EventHandling.None,
		FirstPass = UIWidget.EventHandling.Children,
		Modal = UIWidget.EventHandling.All,
	}

	private UIWidget mOwner;

	public UIWidget owner
	{
		get
		{
			return this.mOwner;
		}
		set
		{
			this.mOwner = value;
		}
	}

	public void Init(UIWidget widget)
	{
		// Only the first Init binds and initialises; later calls, even with another widget, do
		// nothing. The owner setter bypasses this check and does not call OnInit.
		if (this.mOwner == null)
		{
			this.mOwner = widget;
			this.OnInit();
		}
	}

	public void DestroySelf()
	{
		// Without an owner there is nothing to detach from, so nothing happens.
		if (this.mOwner != null)
		{
			this.mOwner.RemoveScript(this);
		}
	}

	public virtual void OnInit()
	{
	}

	public virtual void OnUpdate(bool dimensionsChanged)
	{
	}

	public virtual void OnHover(bool isOverWidget)
	{
	}

	public virtual void OnFocus(bool hasFocus)
	{
	}

	public virtual void OnKey(KeyCode key, bool isDown)
	{
	}

	public virtual void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
	}

	public virtual void OnMouseClick(KeyCode key, Vector2 pos)
	{
	}

	public virtual void OnDoubleClick(KeyCode key, Vector2 pos)
	{
	}

	public virtual void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
	}

	public virtual void OnMouseScroll(float delta)
	{
	}

	public virtual void OnStateChange(uint state, bool set)
	{
	}

	public virtual void OnValueChange()
	{
	}

	public virtual void OnAddWidget(UIWidget child)
	{
	}

	public virtual void OnRemoveWidget(UIWidget child)
	{
	}

	public virtual void OnDestroy()
	{
	}

	public virtual void OnVisibilityChanged(bool pState)
	{
	}

	public virtual void OnSerializeTo(TreeNode root)
	{
	}

	public virtual void OnSerializeFrom(TreeNode node)
	{
	}

	public virtual void OnPostSerialize()
	{
	}

	public virtual void OnPostInit(UIWidget widget)
	{
	}

	public virtual void OnBringToFront()
	{
	}

	public virtual void SerializeFrom(TreeNode root)
	{
		// A node without children is ignored; otherwise each child is offered in order.
		if (root.children != null && root.children.Count > 0)
		{
			foreach (TreeNode current in root.children)
			{
				this.OnSerializeFrom(current);
			}
		}
	}
}
