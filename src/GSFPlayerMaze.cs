/*
 * Carries one saved maze: its name, size, thumbnail bytes, publish data, room and tube counts, an
 * optional rating, lock and home flags, owner, pieces, home theme, and parent and source IDs. Both
 * protocol methods move the base fields and then all sixteen members in declaration order.
 * Type-specific reads such as ReadLong and ReadShort match the long and short fields.
 */
using System;
using System.Collections.Generic;

public class GSFPlayerMaze : MelsaVoObject
{
	public string name;

	public long size;

	public byte[] thumbnail;

	public DateTime? publishTimestamp;

	public short numRooms;

	public short numTubes;

	public short? rating;

	public bool isLocked;

	public bool isHomeMaze;

	public bool isPublished;

	public bool isPublishExpired;

	public GSFOID playerId;

	public List<GSFPlayerMazePiece> mazePieces;

	public GSFHomeTheme homeTheme;

	public GSFOID parentId;

	public GSFOID sourceId;

	public GSFPlayerMaze() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.name);
		output.Write(this.size);
		output.Write(this.thumbnail);
		output.Write(this.publishTimestamp);
		output.Write(this.numRooms);
		output.Write(this.numTubes);
		output.Write(this.rating);
		output.Write(this.isLocked);
		output.Write(this.isHomeMaze);
		output.Write(this.isPublished);
		output.Write(this.isPublishExpired);
		output.Write(this.playerId);
		output.Write(this.mazePieces);
		output.Write(this.homeTheme);
		output.Write(this.parentId);
		output.Write(this.sourceId);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.name = input.ReadString();
		this.size = input.ReadLong();
		this.thumbnail = input.ReadByteArray();
		this.publishTimestamp = input.ReadUtcDate();
		this.numRooms = input.ReadShort();
		this.numTubes = input.ReadShort();
		object obj = input.ReadObject(typeof(short?));
		// The rating is read as a boxed short and unboxed only when not null, so an unrated maze
		// stays null instead of 0.
		this.rating = (obj == null ? null : new short?(((short?)obj).Value));
		this.isLocked = input.ReadBool();
		this.isHomeMaze = input.ReadBool();
		this.isPublished = input.ReadBool();
		this.isPublishExpired = input.ReadBool();
		this.playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		// Pieces come back as a list of GSFPlayerMazePiece objects, each read with its own member
		// order.
		this.mazePieces = input.ReadObjectList<GSFPlayerMazePiece>();
		this.homeTheme = (GSFHomeTheme)input.ReadObject(typeof(GSFHomeTheme));
		this.parentId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.sourceId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}
