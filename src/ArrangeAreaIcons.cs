/*
 * Gathers UI widgets and pushes apart any whose rectangles overlap by restacking them vertically.
 * Add registers each widget once. ArrangeIcon takes every registered widget that overlaps the
 * given one and lays them out from top to bottom. Arrange repeats that for each registered widget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class ArrangeAreaIcons
{
	private List<UIWidget> mIcons = new List<UIWidget>();
	
	public ArrangeAreaIcons()
	{
	}
	
	public void Add(UIWidget icon)
	{
		if (!mIcons.Contains(icon))
		{
			mIcons.Add(icon);
		}
	}
	
	/// <summary>
	/// Two rectangles count as overlapping when any corner of rect2 falls inside rect1, or when
	/// rect1's min corner falls inside rect2, which catches rect1 lying wholly inside rect2.
	/// </summary>
	private static bool Overlapped(Rect rect1,Rect rect2)
	{
	    return (rect1.Contains(new Vector2(rect2.xMin, rect2.yMin)) || 
	           rect1.Contains(new Vector2(rect2.xMin, rect2.yMax))  || 
	           rect1.Contains(new Vector2(rect2.xMax, rect2.yMin))  || 
	           rect1.Contains(new Vector2(rect2.xMax, rect2.yMax))  || 
	            rect2.Contains(new Vector2(rect1.xMin,rect1.yMin)));
	}

	private List<UIWidget> FindOverlapped(UIWidget icon)
	{
		List<UIWidget> overlappedIcons = new List<UIWidget>();
		
		foreach (UIWidget widget in mIcons)
		{
			if (Overlapped(widget.relativeRect, icon.relativeRect))
			{
				overlappedIcons.Add(widget);
			}
		}
		
		return overlappedIcons;
	}
	
	public void ArrangeIcon(UIWidget icon)
	{
		List<UIWidget> overlappedIcons = FindOverlapped(icon);
		
		if (overlappedIcons.Count == 0)
		{
			return ;
		}
		
		SortedList<float, UIWidget> sortedIcons = new SortedList<float, UIWidget>();
		
		float topOfStack = 100000.0f;
		
		foreach (UIWidget overlappedIcon in overlappedIcons)
		{
			float key = overlappedIcon.relativeRect.yMin;
			// SortedList rejects duplicate keys, so an equal yMin is nudged by 0.001 until the key
			// is free, and a later icon with the same yMin sorts after the earlier one.
			while (sortedIcons.ContainsKey(key))
			{
				key += 0.001f;
			}
			sortedIcons.Add(key, overlappedIcon);
			
			if (topOfStack > (overlappedIcon.relativeRect.yMin))
			{
				topOfStack = overlappedIcon.relativeRect.yMin;
			}
		}
		
		// For example, widgets at yMin 10 and 15, both of height 20, keep their order: the first
		// stays at y 10 and the second moves to 31, one unit below it.
		float y = topOfStack;

		foreach (KeyValuePair<float, UIWidget> updatedIcon in sortedIcons)
		{
			if (updatedIcon.Value != null)
			{
				updatedIcon.Value.relativeRect = new Rect(updatedIcon.Value.relativeRect.xMin, y, updatedIcon.Value.relativeRect.width, updatedIcon.Value.relativeRect.height);

				y += updatedIcon.Value.relativeRect.height + 1;
			}
		}
	}
	
	public void Arrange()
	{
		foreach (UIWidget widget in mIcons)
		{
			ArrangeIcon(widget);
		}
	}
}
