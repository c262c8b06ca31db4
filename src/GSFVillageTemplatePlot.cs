/*
 * Describes one plot of a village template: the template and plot-type GSFOIDs, an int plot number
 * and a store flag, after the asset-container members.
 */
using UnityEngine;


public class GSFVillageTemplatePlot : GSFAssetContainer
{
	public GSFOID villageTemplateID;
	public GSFOID plotTypeID;
	public int plotNo;
	public bool isStore;

	public GSFVillageTemplatePlot ()
	{	
	}

    //-----------------------------------------------------------------------------
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
		base.SerializeMembers(protocol, output );
		output.Write(villageTemplateID);
		output.Write(plotTypeID);
		output.Write(plotNo);
		output.Write(isStore);
    }

    //-----------------------------------------------------------------------------
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
		base.DeserializeMembers(protocol, input );
		villageTemplateID = (GSFOID)input.ReadObject(typeof(GSFOID));
		plotTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		// Unlike GSFVillagePlot.plotNO, this is a plain int, so it cannot be absent.
		plotNo = input.ReadInt();
		isStore = input.ReadBool();
    }
}
