/*
 * Carries one village plot over the protocol: a nullable creation date, a nullable plot number,
 * three GSFOIDs and a store flag, all in one fixed field order after the base members.
 */
using UnityEngine;
using System;


public class GSFVillagePlot : MelsaVoObject
{
	public System.Nullable<DateTime> createDate;
	public System.Nullable<int> plotNO;
	public GSFOID villageID;
	public GSFOID plotTypeID;
	public GSFOID playerID;
	public bool isStore;

	public GSFVillagePlot ()
	{	
	}

    //-----------------------------------------------------------------------------
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
		base.SerializeMembers(protocol, output );
		// Written as a nullable DateTime and read back by ReadUtcDate, so both sides must agree on
		// that date encoding.
		output.Write(createDate);
		output.Write(plotNO);
		output.Write(villageID);
		output.Write(plotTypeID);
		output.Write(playerID);
		output.Write(isStore);
    }

    //-----------------------------------------------------------------------------
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
		base.DeserializeMembers(protocol, input );
		createDate = input.ReadUtcDate();
		// Read as an int?, so an absent plot number can come back as null rather than zero.
		plotNO = (int?)input.ReadObject(typeof(int?));
		villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		plotTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		isStore = input.ReadBool();
    }
}
