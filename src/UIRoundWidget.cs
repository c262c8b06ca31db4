using UnityEngine;

/// <summary>
/// Hit testing uses a circle whose radius is half the region's width. Height is ignored.
/// </summary>
internal class UIRoundWidget : UIWidget
{
	private bool IsInsideRadius(Vector2 pos)
	{
		Vector2 vector = new Vector2((base.region.calculatedLeft + base.region.calculatedRight) * 0.5f, (base.region.calculatedTop + base.region.calculatedBottom) * 0.5f);
		float num = base.region.calculatedWidth * 0.5f;
		// The window padding is taken off the position before the distance test, matching the
		// offset that AdjustForWindowLayout adds.
		Vector2 v = pos - vector - new Vector2(UIManager.Instance.padding.x, UIManager.Instance.padding.y);
		float num2 = v.x * v.x + v.y * v.y;
		return num2 <= num * num;
	}

	public override UIWidget FindWidget(Vector2 pos, bool onlyEventReceivers)
	{
		if (onlyEventReceivers && base.eventHandling == 0u)
		{
			return null;
		}
		if (base.visible && this.IsInsideRadius(pos))
		{
			if (this.mChildren != null)
			{
				// Children are searched from last to first so the one added later gets the hit.
				int num = this.mChildren.Count;
				while (num > 0)
				{
					UIWidget uIWidget = this.mChildren[--num].FindWidget(pos, onlyEventReceivers);
					if (uIWidget != null)
					{
						return uIWidget;
					}
				}
			}
			// When only event receivers are wanted, the widget itself is returned only for
			// eventHandling 3.
			if (!onlyEventReceivers || base.eventHandling == 3u)
			{
				return this;
			}
		}
		return null;
	}
}
