/*
 * Message pair for moving an inventory item. The request names the target inventory id, a
 * destination id, an optional destination type and an optional ordinal. The response reports a
 * single success flag. Both optional values come back through ReadObject with a nullable cast.
 */
using System;
using UnityEngine;

public class GSFMoveInventoryItemSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID targetInventoryID;
		public GSFOID destination;
		public Nullable<int> destType;
		/// <summary>
		/// Nullable short, so an unset slot position can be sent; ReadObject is given
		/// typeof(Nullable&lt;short&gt;) to match this width.
		/// </summary>
		public Nullable<short> ordinal;
		
		public GSFRequest(GSFOID targetInventoryID, GSFOID destination, Nullable<int> destType, Nullable<short> ordinal)
		{
			this.targetInventoryID = targetInventoryID;
			this.destination = destination;
			this.destType = destType;
			this.ordinal = ordinal;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(targetInventoryID);
			output.Write(destination);
			output.Write(destType);
			output.Write(ordinal);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			targetInventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
			destination = (GSFOID)input.ReadObject(typeof(GSFOID));
			destType = (Nullable<int>)input.ReadObject(typeof(Nullable<int>));
			ordinal = (Nullable<short>)input.ReadObject(typeof(Nullable<short>));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// The only value the response adds beyond its base fields, read with ReadBool.
		/// </summary>
		public bool isSuccessful;
		
		public GSFResponse()
			: base()
		{
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(isSuccessful);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			isSuccessful = input.ReadBool();
		}
	}
	
}
