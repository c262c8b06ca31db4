/*
 * Defines the sync-server relogin request with the same layout as the login request: uid, token
 * and maxVisSize after the base members. The two are separate types, so changing one layout leaves
 * the other as it is.
 */
using UnityEngine;

public class GSFSyncReLoginSvc : GSFSyncService {

	public class GSFRequest : GSFSyncService.GSFRequest {

		public GSFOID uid;
		public string token;
		public int maxVisSize;

		public GSFRequest( GSFOID uid, string token, int maxVisSize ) 
		{
			this.uid = uid;
			this.token = token;
			this.maxVisSize = maxVisSize;
		}

	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output )
	 	{
			base.SerializeMembers(protocol, output );
		  	output.Write( uid );
			output.Write( token );
			output.Write( maxVisSize );
		}

		/// <summary>
		/// Reads in write order: uid, token, then maxVisSize.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input )
	 	{
			base.DeserializeMembers(protocol, input );
			uid = (GSFOID) input.ReadObject(typeof(GSFOID));
		  	token = input.ReadString();
			maxVisSize = input.ReadInt();
		}
	}

	public class GSFResponse : GSFSyncService.GSFResponse {
	}
}
