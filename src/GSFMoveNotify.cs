/*
 * Builds the sync-server notify that moves a player, tagged MOVE_PLAYER in both constructors. Its
 * request carries a list of positions, two GSFQth values, a one-byte seq and two GSFOIDs, written
 * after the base members and read back in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class GSFMoveNotify : GSFSyncNotify
{
	public GSFMoveNotify(): base( new GSFRequest() )
	{
		Header.msgType = GSFSyncMessageTypes.MOVE_PLAYER;
	}
	
	public GSFMoveNotify(List<GSFPosition> pos, GSFQth qth, GSFQth secondQth, byte seq, GSFOID uid, GSFOID vid):
		base( new GSFRequest( pos, qth, secondQth, seq, uid, vid ))
	{
		Header.msgType = GSFSyncMessageTypes.MOVE_PLAYER;
	}
					
	public class GSFRequest : GSFNotifyMsg.GSFRequest
	{	
		/// <summary>
		/// Holds the caller's list itself, not a copy, so later changes to that list show up in
		/// what is written.
		/// </summary>
		public List<GSFPosition> pos;
		public GSFQth qth;
		public GSFQth secondQth;
		public byte seq;
		public GSFOID uid;
		public GSFOID vid;
		
		public GSFRequest () {
		}
		
		public GSFRequest (List<GSFPosition> pos, GSFQth qth, GSFQth secondQth, byte seq, GSFOID uid, GSFOID vid)
		{
			this.pos = pos;
			this.qth = qth;
			this.secondQth = secondQth;
			this.seq = seq;
			this.uid = uid;
			this.vid = vid;
		}

	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output )
	 	{
			base.SerializeMembers(protocol, output );
			output.Write(pos);
			output.Write(qth);
			output.Write(secondQth);
			output.Write(seq);
			output.Write(uid);
			output.Write(vid);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input )
	 	{
			base.DeserializeMembers(protocol, input );
			// The whole list goes out through one Write and comes back through ReadObjectList, so
			// the element type must be GSFPosition on both sides.
			pos = input.ReadObjectList<GSFPosition>();
			qth = (GSFQth)input.ReadObject( typeof(GSFQth));
			secondQth = (GSFQth)input.ReadObject( typeof(GSFQth));
			seq = input.ReadByte();
			uid = (GSFOID)input.ReadObject( typeof(GSFOID));
			vid = (GSFOID)input.ReadObject( typeof(GSFOID));
		}			
	}
}
