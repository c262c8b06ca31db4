/*
 * Fetches a page of inbox messages. The request sends unreadOnly and subjectOnly flags plus a page
 * number and page size. The response returns a list of GSFPlayerEmailMessage. Each class writes
 * its own fields after the base class's fields and reads them back in that order.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class GSFListInboxMessagesSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public bool unreadOnly;
        public bool subjectOnly;
        public int pageNo;
        public int pageSize;

        public GSFRequest(bool unreadOnly, bool subjectOnly, int pageNo, int pageSize)
        {
            this.unreadOnly = unreadOnly;
            this.subjectOnly = subjectOnly;
            this.pageNo = pageNo;
            this.pageSize = pageSize;
        }

        /// <summary>
        /// Wire order is bool, bool, int, int. DeserializeMembers must call ReadBool twice before
        /// ReadInt twice, or the flags and the paging values would be read out of place.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(unreadOnly);
            output.Write(subjectOnly);
            output.Write(pageNo);
            output.Write(pageSize);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            unreadOnly = input.ReadBool();
            subjectOnly = input.ReadBool();
            pageNo = input.ReadInt();
            pageSize = input.ReadInt();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFPlayerEmailMessage> messages;

        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(messages);
        }

        /// <summary>
        /// The base fields are read before the message list, mirroring SerializeMembers.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            messages = input.ReadObjectList<GSFPlayerEmailMessage>();
        }
    }
}
