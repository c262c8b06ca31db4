/*
 * Keeps chat bubbles stacked by camera distance: each update it compares the owner's child count
 * with the last one seen, and on a change re-sorts the children that carry a USFollowTransform so
 * the nearest bubble ends up in front.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class USChatBubbleLayer : UIScript
{
	private int numChildren;

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (owner.children == null)
		{
			return;
		}
		
		if (numChildren != owner.children.Count)
		{
			UpdateChatBubbleOrder();
			numChildren = owner.children.Count;
		}
	}
	
	public void UpdateChatBubbleOrder()
	{
		SortedDictionary<float, UIWidget> orderedMap = new SortedDictionary<float, UIWidget>();
		
		foreach (UIWidget child in owner.children)
		{
			USFollowTransform scriptRef = child.GetScript<USFollowTransform>();
			if (scriptRef != null)
			{
				// Two bubbles at exactly the same distance share one key, so only the later child
				// is kept and re-raised.
				if (orderedMap.ContainsKey(scriptRef.camDistance))
				{
					orderedMap[scriptRef.camDistance] = child;
				}
				else
				{
					orderedMap.Add(scriptRef.camDistance, child);
				}
			}
		}
		
		// Reverse walks from farthest to nearest, and each BringToFront lifts that child above the
		// ones before it, so the smallest distance finishes on top.
		foreach (KeyValuePair<float, UIWidget> entry in orderedMap.Reverse())
		{
			entry.Value.BringToFront();
		}
	}
}
