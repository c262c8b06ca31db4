/*
 * Carries a village role: the asset-container members followed by a tag string and a list of
 * category GSFOIDs.
 */
using UnityEngine;
using System.Collections.Generic;


public class GSFVillageRole : GSFAssetContainer
{
	public string pTag;
	public List<GSFOID> listCategoryID;

	public GSFVillageRole ()
	{	
	}

    //-----------------------------------------------------------------------------
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
		base.SerializeMembers(protocol, output );
		output.Write(pTag);
		output.Write(listCategoryID);
    }

    //-----------------------------------------------------------------------------
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
		base.DeserializeMembers(protocol, input );
		pTag = input.ReadString();
		// Read with ReadObjectList to match the single Write of the whole list.
		listCategoryID = input.ReadObjectList<GSFOID>();
    }
}
