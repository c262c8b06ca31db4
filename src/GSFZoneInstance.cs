/*
 * Carries a running zone: a nested GSFZone plus ints for occupancy and ordinal, after the base
 * object members.
 */
using UnityEngine;


public class GSFZoneInstance : MelsaVoObject
{
	public GSFZone zone;
	public int occupancy;
	public int ordinal;

	public GSFZoneInstance ()
	{	
	}

    //-----------------------------------------------------------------------------
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
		base.SerializeMembers(protocol, output );
		output.Write(zone);
		output.Write(occupancy);
		output.Write(ordinal);
    }

    //-----------------------------------------------------------------------------
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
		base.DeserializeMembers(protocol, input );
		// The nested zone brings only its protocol fields. Its tree-built areas, name and lock
		// state are not part of this data.
		zone = (GSFZone)input.ReadObject(typeof(GSFZone));
		occupancy = input.ReadInt();
		ordinal = input.ReadInt();
    }
}
