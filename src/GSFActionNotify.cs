/*
 * Builds the sync-server notify message that reports one action, with twelve fields held in a
 * nested request. Both constructors hand a GSFRequest to GSFSyncNotify and then set the header's
 * message type to ACTION. The request writes its fields after the base members and reads them back
 * in the same order, so the two field lists must always change together.
 */
using UnityEngine;

public class GSFActionNotify:  GSFSyncNotify
{
	/// <summary>
	/// Leaves every request field at its default for DeserializeMembers to fill later; the header
	/// is still tagged ACTION.
	/// </summary>
	public GSFActionNotify(): base( new GSFRequest())
	{
		Header.msgType = GSFSyncMessageTypes.ACTION;
	}
	
	/// <summary>
	/// Passes all twelve values straight to the request, in the same order as the request
	/// constructor takes them.
	/// </summary>
	public GSFActionNotify(GSFOID actionID, GSFOID targetID, GSFOID sourceID, byte actionType, string parameters, GSFPosition pos, GSFQth qth,
		bool isState, bool clearState, int stateIndex, GSFOID uid, GSFOID vid):
		base( new GSFRequest( actionID, targetID, sourceID, actionType, parameters, pos, qth, isState, clearState, stateIndex, uid, vid ))
	{
		Header.msgType = GSFSyncMessageTypes.ACTION;
	}
					
	public class GSFRequest : GSFNotifyMsg.GSFRequest
	{	
		public GSFOID actionID;
		public GSFOID targetID;
		public GSFOID sourceID;
		public byte actionType;
		public string parameters;
		public GSFPosition pos;
		public GSFQth qth;
		public bool isState;
		public bool clearState;
		public int stateIndex;
		public GSFOID uid;
		public GSFOID vid;
		
		public GSFRequest () {
		}
		
		public GSFRequest (GSFOID actionID, GSFOID targetID, GSFOID sourceID, byte actionType, string parameters, GSFPosition pos, GSFQth qth, 
									bool isState, bool clearState, int stateIndex, GSFOID uid, GSFOID vid)
		{
			this.actionID = actionID;
			this.targetID = targetID;
			this.sourceID = sourceID;
			this.actionType = actionType;
			this.parameters = parameters;
			this.pos = pos;
			this.qth = qth;
			this.isState = isState;
			this.clearState = clearState;
			this.stateIndex = stateIndex;
			this.uid = uid;
			this.vid = vid;
		}

	    /// <summary>
	    /// The field order here is the wire layout: actionType goes out as a single byte,
	    /// stateIndex as an int, and the GSFOID, position and rotation values go through the
	    /// generic Write.
	    /// </summary>
	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output )
	 	{
			base.SerializeMembers(protocol, output );
			output.Write(actionID);
			output.Write(targetID);
			output.Write(sourceID);
			output.Write(actionType);
			output.Write(parameters);
			output.Write(pos);
			output.Write(qth);
			output.Write(isState);
			output.Write(clearState);
			output.Write(stateIndex);
			output.Write(uid);
			output.Write(vid);
		}

		/// <summary>
		/// Each read mirrors a write in SerializeMembers. Reordering either side shifts every later
		/// field and misreads the rest of the message.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input )
	 	{
			base.DeserializeMembers(protocol, input );
			actionID = (GSFOID)input.ReadObject( typeof(GSFOID));
			targetID = (GSFOID)input.ReadObject( typeof(GSFOID));
			sourceID = (GSFOID)input.ReadObject( typeof(GSFOID));
			actionType = input.ReadByte();
			parameters = input.ReadString();
			pos = (GSFPosition)input.ReadObject( typeof(GSFPosition));
			qth = (GSFQth)input.ReadObject( typeof(GSFQth));
			isState = input.ReadBool();
			clearState = input.ReadBool();
			stateIndex = input.ReadInt();
			uid = (GSFOID)input.ReadObject( typeof(GSFOID));
			vid = (GSFOID)input.ReadObject( typeof(GSFOID));
		}			
	}
}
