/*
 * Builds the sync-server heartbeat notify, tagged HEARTBEAT_NOTIFY, whose request carries a single
 * GSFOID after the base members.
 */
using UnityEngine;

public class GSFHeartbeatNotify:  GSFSyncNotify
{
	public GSFHeartbeatNotify(): base( new GSFRequest() )
	{
		Header.msgType = GSFSyncMessageTypes.HEARTBEAT_NOTIFY;
	}
	
	public GSFHeartbeatNotify(GSFOID pid):
		base( new GSFRequest( pid ))
	{
		Header.msgType = GSFSyncMessageTypes.HEARTBEAT_NOTIFY;
	}
					
	public class GSFRequest : GSFNotifyMsg.GSFRequest
	{	
		public GSFOID pid;
		
		public GSFRequest () {
		}
		
		public GSFRequest (GSFOID pid)
		{
			this.pid = pid;
		}

	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output )
	 	{
			base.SerializeMembers(protocol, output );
			output.Write(pid);
		}

		/// <summary>
		/// Reads the one GSFOID that SerializeMembers writes last. Until this runs, a request built
		/// with no arguments leaves pid at its default.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input )
	 	{
			base.DeserializeMembers(protocol, input );
			pid = (GSFOID)input.ReadObject( typeof(GSFOID));
		}			
	}
}
