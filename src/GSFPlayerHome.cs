/*
 * Carries a player's home: its current maze, a list of mazes, name, ID, a findable flag with its
 * date and a home theme. Both protocol methods move these after the base fields in declaration
 * order. SerializeFrom fills only the home theme from a tree node and leaves every other member as
 * it was.
 */
using System;
using System.Collections.Generic;

public class GSFPlayerHome : GSFTransportObject
{
	public GSFPlayerMaze playerMaze;

	public string playerName;

	public bool findable;

	public DateTime? findableDate;

	public GSFHomeTheme homeTheme;

	public GSFOID playerID;

	public List<GSFPlayerMaze> playerMazes;

	public GSFPlayerHome() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.playerMaze);
		output.Write(this.playerName);
		output.Write(this.findable);
		output.Write(this.findableDate);
		output.Write(this.homeTheme);
		output.Write(this.playerID);
		output.Write(this.playerMazes);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.playerMaze = (GSFPlayerMaze)input.ReadObject(typeof(GSFPlayerMaze));
		this.playerName = input.ReadString();
		this.findable = input.ReadBool();
		this.findableDate = input.ReadUtcDate();
		this.homeTheme = (GSFHomeTheme)input.ReadObject(typeof(GSFHomeTheme));
		this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerMazes = input.ReadObjectList<GSFPlayerMaze>();
	}

	/// <summary>
	/// Each direct child tagged HomeTheme replaces homeTheme with a new, filled object. With
	/// several such children the last one wins, and with none the theme is kept.
	/// </summary>
	public void SerializeFrom(TreeNode root)
	{
		foreach (TreeNode child in root.children)
		{
			if (!child.TagIs("HomeTheme"))
			{
				continue;
			}
			this.homeTheme = new GSFHomeTheme();
			this.homeTheme.SerializeFrom(child);
		}
	}
}
