/*
 * Defines the sync-server logout request, which carries one int exit code after the base members.
 * The response adds no fields.
 */
using UnityEngine;

public class GSFSyncLogoutSvc : GSFSyncService {

	public class GSFRequest : GSFSyncService.GSFRequest {

		public int exitType;

		public GSFRequest( int exitType ) 
		{
			this.exitType = exitType;
		}

	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output )
	 	{
			base.SerializeMembers(protocol, output );
		  	output.Write(exitType);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input )
	 	{
			base.DeserializeMembers(protocol, input );
			exitType = input.ReadInt();
		}
	}

	public class GSFResponse : GSFSyncService.GSFResponse {

	}
}
