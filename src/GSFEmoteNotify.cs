/*
 * Builds the sync-server notify message for an emote and tags the header EMOTE in both
 * constructors. The nested request holds six fields that follow the base members on the wire,
 * written and read in the same order.
 */
using UnityEngine;

public class GSFEmoteNotify : GSFSyncNotify
{
	public GSFEmoteNotify(): base( new GSFRequest())
	{
		Header.msgType = GSFSyncMessageTypes.EMOTE;
	}
	
	public GSFEmoteNotify(GSFOID emoteID, int time, GSFOID targetID, string parameters, GSFOID uid, GSFOID vid):
		base( new GSFRequest( emoteID, time, targetID, parameters, uid, vid ))
	{
		Header.msgType = GSFSyncMessageTypes.EMOTE;
	}
					
	public class GSFRequest : GSFNotifyMsg.GSFRequest
	{	
		public GSFOID emoteID;
		public int time;
		public GSFOID targetID;
		public string parameters;
		public GSFOID uid;
		public GSFOID vid;
		
		public GSFRequest () {
		}
		
		public GSFRequest (GSFOID emoteID, int time, GSFOID targetID, string parameters, GSFOID uid, GSFOID vid)
		{
			this.emoteID = emoteID;
			this.time = time;
			this.targetID = targetID;
			this.parameters = parameters;
			this.uid = uid;
			this.vid = vid;
		}

	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output )
	 	{
			base.SerializeMembers(protocol, output );
			output.Write(emoteID);
			output.Write(time);
			output.Write(targetID);
			output.Write(parameters);
			output.Write(uid);
			output.Write(vid);
		}

		/// <summary>
		/// Reads back in the order SerializeMembers writes: the emote GSFOID, time as an int, the
		/// target, the parameter string, then uid and vid.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input )
	 	{
			base.DeserializeMembers(protocol, input );
			emoteID = (GSFOID)input.ReadObject( typeof(GSFOID));
			time = input.ReadInt();
			targetID = (GSFOID)input.ReadObject( typeof(GSFOID));
			parameters = input.ReadString();
			uid = (GSFOID)input.ReadObject( typeof(GSFOID));
			vid = (GSFOID)input.ReadObject( typeof(GSFOID));
		}			
	}
}
