/*
 * Carries one village shard: its village GSFOID, open and public flags, and three ints for the
 * next village, the previous village and the theme. The fields follow the base members in one
 * fixed order.
 */
using UnityEngine;


public class GSFVillageShard : MelsaVoObject
{
	public GSFOID village_id;
	public bool isOpen;
	public bool isPublic;
	public int nextVillageId;
	public int prevVillageId;
	public int villageThemeId;

	public GSFVillageShard ()
	{	
	}

    //-----------------------------------------------------------------------------
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
		base.SerializeMembers(protocol, output );
		output.Write(village_id);
		output.Write(isOpen);
		output.Write(isPublic);
		output.Write(nextVillageId);
		output.Write(prevVillageId);
		output.Write(villageThemeId);
    }

    //-----------------------------------------------------------------------------
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
		base.DeserializeMembers(protocol, input );
		village_id = (GSFOID)input.ReadObject(typeof(GSFOID));
		isOpen = input.ReadBool();
		isPublic = input.ReadBool();
		// The three ints are read in write order: next, previous, theme. Reordering them would
		// swap values without any error.
		nextVillageId = input.ReadInt();
		prevVillageId = input.ReadInt();
		villageThemeId = input.ReadInt();
    }
}
