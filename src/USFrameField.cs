/*
 * Registers its owning widget with the parent frame's USFrameInput under the serialized Field
 * Name.
 */
using UnityEngine;

public class USFrameField : USFrameAwareScript
{
	public override void OnSerializeFrom (TreeNode node)
	{
		base.OnSerializeFrom (node);

		if (node.TagIs("Field Name"))
		{
			USFrameInput frameInput = parentFrame.AddScript<USFrameInput>();
			frameInput.AddField (node.AsString (), owner);
		}
	}
}
