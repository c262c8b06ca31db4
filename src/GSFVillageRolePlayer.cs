/*
 * Records that a player holds a village role in a village, as three GSFOIDs after the base object
 * members.
 */
using UnityEngine;


public class GSFVillageRolePlayer : MelsaVoObject
{
	public GSFOID villageRoleID;
	public GSFOID playerID;
	public GSFOID villageID;

	public GSFVillageRolePlayer ()
	{	
	}

    //-----------------------------------------------------------------------------
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
		base.SerializeMembers(protocol, output );
		output.Write(villageRoleID);
		output.Write(playerID);
		output.Write(villageID);
    }

    //-----------------------------------------------------------------------------
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
		base.DeserializeMembers(protocol, input );
		// All three fields share one type, so only the read order decides which ID lands where. It
		// must stay role, player, village.
		villageRoleID = (GSFOID)input.ReadObject(typeof(GSFOID));
		playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
}
