/*
 * Describes an item category for the GSF protocol and can also be filled from a tree of tagged
 * nodes. The protocol methods handle base members first, then six fields in one order.
 * SerializeFrom sets only isOutdoor and isWalkover from the tree and leaves the other fields as
 * they were.
 */
using System;

public class GSFItemCategory : GSFRuleContainer
{
	public DateTime? createDate;
	public bool isOutdoor;
	public bool isWalkover;
	public GSFOID parentId;
	public string name;
	public bool showInDock;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(createDate);
		output.Write(isOutdoor);
		output.Write(isWalkover);
		output.Write(parentId);
		output.Write(name);
		output.Write(showInDock);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		createDate = input.ReadUtcDate();
		isOutdoor = input.ReadBool();
		isWalkover = input.ReadBool();
		parentId = (GSFOID)input.ReadObject(typeof(GSFOID));
		name = input.ReadString();
		showInDock = input.ReadBool();
	}
	/// <summary>
	/// Tags it does not match are skipped; each matching child overwrites its field, so a repeated
	/// tag keeps its last value.
	/// </summary>
	public override void SerializeFrom(TreeNode root)
	{
		base.SerializeFrom(root);
		foreach(TreeNode item in root.children)
		{
			if(item.TagIs("CreateDate"))
			{

			}
			else if(item.TagIs("IsOutdoor"))
			{
				this.isOutdoor = item.AsBool();
			}
			else if(item.TagIs("IsWalkover"))
			{
				this.isWalkover = item.AsBool();
			}
			else if(item.TagIs("Parent"))
			{
			}
			
		}
	}
}
