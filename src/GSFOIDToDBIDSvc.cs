/*
 * Message pair that sends one object id and receives an optional database id as a nullable long.
 */
using System;
using UnityEngine;

public class GSFOIDToDBIDSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID oid;
		
		public GSFRequest(GSFOID oid)
		{
			this.oid = oid;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(oid);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			oid = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Nullable, so the response can carry no id at all; it is read through ReadObject with
		/// typeof(Nullable&lt;long&gt;) rather than by a plain long read, and callers need to check
		/// HasValue before using it.
		/// </summary>
		public Nullable<long> dbID;
		
		public GSFResponse()
			: base()
		{
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(dbID);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			dbID = (Nullable<long>)input.ReadObject(typeof(Nullable<long>));
		}
	}
	
}
