/*
 * Client notification of PLAYER_MOVEMENT type. Its payload carries two ids, a flag, a list of
 * positions, two GSFQth values and a one-byte sequence number. Both constructors stamp the header
 * type after passing the request to the base. Serialization and deserialization walk the seven
 * fields in the same order, and the wire layout depends on that order.
 */
using System.Collections.Generic;
using UnityEngine;

public class GSFPlayerMoveNotify : GSFClientNotify
{
    public GSFPlayerMoveNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.PLAYER_MOVEMENT;
    }
	
    /// <summary>
    /// The arguments reach the request unchanged, and the pos list is kept by reference rather than
    /// copied.
    /// </summary>
    public GSFPlayerMoveNotify(GSFOID pid, GSFOID playervillagerid, bool lcp, List<GSFPosition> pos, GSFQth qth, GSFQth secondQth, byte seq) : base(new GSFRequest(pid, playervillagerid, lcp, pos, qth, secondQth, seq))
    {
        Header.msgType = (int)NotifyType.PLAYER_MOVEMENT;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID pid;
        public GSFOID playervillagerid;
        public bool lcp;
        public List<GSFPosition> pos;
        public GSFQth qth;
        public GSFQth secondQth;
        /// <summary>
        /// Because it is a byte, it can only hold values from 0 to 255.
        /// </summary>
        public byte seq;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID pid, GSFOID playervillagerid, bool lcp, List<GSFPosition> pos, GSFQth qth, GSFQth secondQth, byte seq)
        {
            this.pid = pid;
            this.playervillagerid = playervillagerid;
            this.lcp = lcp;
            this.pos = pos;
            this.qth = qth;
            this.secondQth = secondQth;
            this.seq = seq;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(pid);
            output.Write(playervillagerid);
            output.Write(lcp);
            output.Write(pos);
            output.Write(qth);
            output.Write(secondQth);
            output.Write(seq);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            pid = (GSFOID)input.ReadObject(typeof(GSFOID));
            playervillagerid = (GSFOID)input.ReadObject(typeof(GSFOID));
            lcp = input.ReadBool();
            // The positions come back as one list in a single call, matching the single Write of
            // the whole list.
            pos = input.ReadObjectList<GSFPosition>();
            qth = (GSFQth)input.ReadObject(typeof(GSFQth));
            secondQth = (GSFQth)input.ReadObject(typeof(GSFQth));
            seq = input.ReadByte();
        }
    }
}
