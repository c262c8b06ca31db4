/*
 * Client notification of POSITION_RECAP type. Its payload holds two ids, a flag, a 64-bit time
 * offset, one current position, a list of further positions, one GSFQth and a one-byte sequence.
 * Unlike GSFPlayerMoveNotify, it sends a single position plus a separate list and only one GSFQth.
 * Both constructors set the header type after passing the request to the base, and the eight
 * fields are written and read in the same order.
 */
using System.Collections.Generic;

public class GSFPositionRecapNotify : GSFClientNotify
{
    public GSFPositionRecapNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.POSITION_RECAP;
    }
	
    public GSFPositionRecapNotify(GSFOID pid, GSFOID pvid, bool lcp, long timeOffset, GSFPosition pos, List<GSFPosition> wpos, GSFQth qth, byte seq) : base(new GSFRequest(pid, pvid, lcp, timeOffset, pos, wpos, qth, seq))
    {
        Header.msgType = (int)NotifyType.POSITION_RECAP;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID pid;
        public GSFOID pvid;
        public bool lcp;
        /// <summary>
        /// This is a 64-bit value, written and read with the long overloads.
        /// </summary>
        public long timeOffset;
        public GSFPosition pos;
        public List<GSFPosition> wpos;
        public GSFQth qth;
        public byte seq;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID pid, GSFOID pvid, bool lcp, long timeOffset, GSFPosition pos, List<GSFPosition> wpos, GSFQth qth, byte seq)
        {
            this.pid = pid;
            this.pvid = pvid;
            this.lcp = lcp;
            this.timeOffset = timeOffset;
            this.pos = pos;
            this.wpos = wpos;
            this.qth = qth;
            this.seq = seq;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(pid);
            output.Write(pvid);
            output.Write(lcp);
            output.Write(timeOffset);
            output.Write(pos);
            output.Write(wpos);
            output.Write(qth);
            output.Write(seq);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            pid = (GSFOID)input.ReadObject(typeof(GSFOID));
            pvid = (GSFOID)input.ReadObject(typeof(GSFOID));
            lcp = input.ReadBool();
            timeOffset = input.ReadLong();
            // The single position is read as one object and the list with ReadObjectList. Swapping
            // these two reads would misparse everything after them.
            pos = (GSFPosition)input.ReadObject(typeof(GSFPosition));
            wpos = input.ReadObjectList<GSFPosition>();
            qth = (GSFQth)input.ReadObject(typeof(GSFQth));
            seq = input.ReadByte();
        }
    }
}
