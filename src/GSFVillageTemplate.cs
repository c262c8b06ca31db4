/*
 * Describes a village template: its plots, a nested theme object, width, length and sell price.
 * The plot list and the theme are read back with ReadObjectList and ReadObject, so their types
 * must match what was written.
 */
using UnityEngine;
using System.Collections.Generic;


public class GSFVillageTemplate : GSFAssetContainer
{
	public List<GSFVillageTemplatePlot> villageTemplatePlots;
	public GSFVillageTheme villageTheme;
	public int width;
	public int length;
	public int sellPrice;

	public GSFVillageTemplate ()
	{	
	}

    //-----------------------------------------------------------------------------
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
		base.SerializeMembers(protocol, output );
		output.Write(villageTemplatePlots);
		output.Write(villageTheme);
		output.Write(width);
		output.Write(length);
		output.Write(sellPrice);
    }

    //-----------------------------------------------------------------------------
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
		base.DeserializeMembers(protocol, input );
		villageTemplatePlots = input.ReadObjectList<GSFVillageTemplatePlot>();
		villageTheme = (GSFVillageTheme)input.ReadObject(typeof(GSFVillageTheme));
		// Width, length, then sellPrice. All three are ints and must be read in this order.
		width = input.ReadInt();
		length = input.ReadInt();
		sellPrice = input.ReadInt();
    }
}
