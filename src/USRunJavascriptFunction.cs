/*
 * On click, calls a named JavaScript function through GameSettings, with both the name and the
 * full-screen flag read from layout nodes.
 */
using UnityEngine;

public class USRunJavascriptFunction : UIScript
{
	private string functionName;
	private bool forceFullScreenOff = true;

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		// Clicks do nothing until a FunctionName node has been read.
		if (functionName != null)
		{
			GameSettings.RunJavascriptFunction(functionName, forceFullScreenOff);
		}
	}

	public override void OnSerializeFrom (TreeNode node)
	{
		if (node.TagIs("FunctionName")) 
		{
			functionName = node.AsString();
		} 
		else if (node.TagIs("ForceFullScreenOff")) 
		{
			forceFullScreenOff = node.AsBool();
		}
	}
}
