/// <summary>
/// Places one object in a maze at double x, y, z coordinates, with a rotation string and a short
/// ordinal, tied to the object and maze by ID. Both methods move these after the base fields in
/// declaration order, reading doubles and a short to match the field types.
/// </summary>
public class GSFPlayerMazePiece : MelsaVoObject
{
	public double x;

	public double y;

	public double z;

	public string rotation;

	public short ordinal;

	public GSFOID objectId;

	public GSFOID playerMazeId;

	public GSFPlayerMazePiece() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.x);
		output.Write(this.y);
		output.Write(this.z);
		output.Write(this.rotation);
		output.Write(this.ordinal);
		output.Write(this.objectId);
		output.Write(this.playerMazeId);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.x = input.ReadDouble();
		this.y = input.ReadDouble();
		this.z = input.ReadDouble();
		this.rotation = input.ReadString();
		this.ordinal = input.ReadShort();
		this.objectId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerMazeId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}
