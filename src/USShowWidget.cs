/*
 * On click, fades in each widget named by an "Enable" entry and brings it to the front, with an
 * optional configured fade duration. The settings are read by OnSerializeFrom and written back by
 * OnSerializeTo.
 */
using UnityEngine;
using System.Collections.Generic;
public class USShowWidget : UIScript
{
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		foreach(string widget in mEnableWidgets)
		{
			UIWidget uiwidget = UIManager.Instance.root.FindWidget(widget);
			USFadeIn fadeIn = uiwidget.AddScript<USFadeIn>();
			// Without a Duration setting, the added USFadeIn keeps its own default duration.
			if(mDuration != null)
				fadeIn.duration = (float)mDuration;
			uiwidget.BringToFront();
		}
	}
	
    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Enable"))
            mEnableWidgets.Add(node.AsString());
		else if (node.TagIs("Duration"))
			mDuration = node.AsFloat();
    }
	 
    public override void OnSerializeTo(TreeNode node)
    {
        foreach (string widgetName in mEnableWidgets)
        {
            // One Enable child is written per widget name; Duration is written only if it was set.
            node.AddChild("Enable", widgetName);
        }
		if (mDuration != null)
			node.AddChild("Duration", mDuration);
    }

    private float? mDuration = null;
    private List<string> mEnableWidgets = new List<string>();
}
