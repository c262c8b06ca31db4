/*
 * Defines a NOTIFICATION-type client message whose payload is the nested GSFRequest. Both
 * constructors pass a request to the base and then stamp the header's message type, so an instance
 * built either way carries the same type. The request writes its ten fields after the base members
 * and reads them back in the identical order. A change to one method must be mirrored in the
 * other, or every later field is misread.
 */
using System;

public class GSFNotificationNotify : GSFClientNotify
{
    public GSFNotificationNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.NOTIFICATION;
    }
	
    /// <summary>
    /// The ten arguments go straight to the request constructor in the same order, with no checks.
    /// </summary>
    public GSFNotificationNotify(GSFOID oid, GSFOID pid, GSFOID playerNotificationID, GSFOID objectID, GSFOID objectID2, String source, GSFOID sendingObjectID, int quantity, DateTime? currentServerTime, DateTime? targetTime) : base(new GSFRequest(oid, pid, playerNotificationID, objectID, objectID2, source, sendingObjectID, quantity, currentServerTime, targetTime))
    {
        Header.msgType = (int)NotifyType.NOTIFICATION;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID oid;
        public GSFOID pid;
        public GSFOID playerNotificationID;
        public GSFOID objectID;
        public GSFOID objectID2;
        public String source;
        public GSFOID sendingObjectID;
        public int quantity;
        /// <summary>
        /// Both times are nullable and are read through ReadUtcDate, the same call GSFAssetPackage
        /// uses for createDate.
        /// </summary>
        public DateTime? currentServerTime;
        public DateTime? targetTime;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID oid, GSFOID pid, GSFOID playerNotificationID, GSFOID objectID, GSFOID objectID2, String source, GSFOID sendingObjectID, int quantity, DateTime? currentServerTime, DateTime? targetTime)
        {
            this.oid = oid;
            this.pid = pid;
            this.playerNotificationID = playerNotificationID;
            this.objectID = objectID;
            this.objectID2 = objectID2;
            this.source = source;
            this.sendingObjectID = sendingObjectID;
            this.quantity = quantity;
            this.currentServerTime = currentServerTime;
            this.targetTime = targetTime;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(oid);
            output.Write(pid);
            output.Write(playerNotificationID);
            output.Write(objectID);
            output.Write(objectID2);
            output.Write(source);
            output.Write(sendingObjectID);
            output.Write(quantity);
            output.Write(currentServerTime);
            output.Write(targetTime);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Each id is read as a generic object of type GSFOID and then cast. If the stream
            // yields another type at that point, the cast throws InvalidCastException.
            oid = (GSFOID)input.ReadObject(typeof(GSFOID));
            pid = (GSFOID)input.ReadObject(typeof(GSFOID));
            playerNotificationID = (GSFOID)input.ReadObject(typeof(GSFOID));
            objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
            objectID2 = (GSFOID)input.ReadObject(typeof(GSFOID));
            source = input.ReadString();
            sendingObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
            quantity = input.ReadInt();
            currentServerTime = input.ReadUtcDate();
            targetTime = input.ReadUtcDate();
        }
    }
}
