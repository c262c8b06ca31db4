/*
 * Carries a paged request for active friends and its reply between client and server. The request
 * holds a filter name and two paging integers, and the reply holds a list of friend records and a
 * list of object IDs. Each nested class writes its inherited members first and then its own fields
 * in a fixed order. It reads them back in exactly that order, so SerializeMembers and
 * DeserializeMembers in a class must be edited together or the stream will be misread.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GSFGetActiveFriendListSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public String filterName;
        public int page;
        public int pageSize;

        public GSFRequest(String filterName, int page, int pageSize)
        {
            this.filterName = filterName;
            this.page = page;
            this.pageSize = pageSize;
        }

        /// <summary>
        /// A request built as ("x", 2, 20) is written as the base members, then the string "x",
        /// then 2, then 20.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(filterName);
            output.Write(page);
            output.Write(pageSize);
        }

        /// <summary>
        /// Reads string, int, int, matching the write order above.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            filterName = input.ReadString();
            page = input.ReadInt();
            pageSize = input.ReadInt();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFPlayerFriend> activeFriends;
        public List<GSFOID> onlineStatuses;

        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(activeFriends);
            output.Write(onlineStatuses);
        }

        /// <summary>
        /// Each list is read with ReadObjectList for its own element type, in the order the two
        /// lists were written.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            activeFriends = input.ReadObjectList<GSFPlayerFriend>();
            onlineStatuses = input.ReadObjectList<GSFOID>();
        }
    }
}
