/*
 * Links a village role to an item category with two GSFOIDs, written after the asset-container
 * members and read back in the same order.
 */
using UnityEngine;


public class GSFVillageRoleCategory : GSFAssetContainer
{
	public GSFOID villageRoleID;
	public GSFOID itemCategoryID;

	public GSFVillageRoleCategory ()
	{	
	}

    //-----------------------------------------------------------------------------
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
		base.SerializeMembers(protocol, output );
		output.Write(villageRoleID);
		output.Write(itemCategoryID);
    }

    //-----------------------------------------------------------------------------
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
		base.DeserializeMembers(protocol, input );
		// villageRoleID comes first on the wire. Both IDs have the same type, so swapping these
		// reads would exchange them without any error.
		villageRoleID = (GSFOID)input.ReadObject(typeof(GSFOID));
		itemCategoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
}
