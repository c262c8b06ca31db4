/*
 * Hit-tests a widget as a circle inside its region instead of its whole rectangle, then searches
 * its children as usual.
 */
using UnityEngine;

internal class UIRoundWidget : UIWidget
{
	private bool IsInsideRadius(Vector2 pos)
	{
		Vector2 center = new Vector2((base.region.calculatedLeft + base.region.calculatedRight) * 0.5f, (base.region.calculatedTop + base.region.calculatedBottom) * 0.5f);
		// The radius is half the width only, and the point is shifted back by the layout padding's
		// x and y. With centre (100,100), radius 50 and padding (10,0), the point (155,100)
		// becomes (45,0), which is inside.
		float radius = base.region.calculatedWidth * 0.5f;
		Vector2 v = pos - center - new Vector2(UIManager.Instance.padding.x, UIManager.Instance.padding.y);
		return v.x * v.x + v.y * v.y <= radius * radius;
	}

	public override UIWidget FindWidget(Vector2 pos, bool onlyEventReceivers)
	{
		if (onlyEventReceivers && base.eventHandling == (uint)EventHandling.None)
		{
			return null;
		}
		if (base.visible && this.IsInsideRadius(pos))
		{
			if (this.mChildren != null)
			{
				// Children are tried from last to first, and the first hit wins.
				int i = this.mChildren.Count;
				while (i > 0)
				{
					UIWidget uIWidget = this.mChildren[--i].FindWidget(pos, onlyEventReceivers);
					if (uIWidget != null)
					{
						return uIWidget;
					}
				}
			}
			// When only event receivers are wanted, the widget itself is returned only for
			// eventHandling All.
			if (!onlyEventReceivers || base.eventHandling == (uint)EventHandling.All)
			{
				return this;
			}
		}
		return null;
	}
}
