/*
 * Holds a ranged request for avatars and its reply. The request writes start and max as ints,
 * followed by a filter OID list, and the reply writes a GSFPlayerAvatar list. Each class reads its
 * fields back in the same order it writes them.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAvatarsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public int start;
        public int max;
        public List<GSFOID> filterIDs;

        /// <summary>
        /// No range checks are made on start or max; the values are stored and sent as given.
        /// </summary>
        public GSFRequest(int start, int max, List<GSFOID> filterIDs)
        {
            this.start = start;
            this.max = max;
            this.filterIDs = filterIDs;
        }

        /// <summary>
        /// A request built with (0, 50, ids) is written as the base members, then 0, 50, ids.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(start);
            output.Write(max);
            output.Write(filterIDs);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            start = input.ReadInt();
            max = input.ReadInt();
            // The list is read last, after the two ints, as it was written.
            filterIDs = input.ReadObjectList<GSFOID>();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFPlayerAvatar> avatars;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(avatars);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            avatars = input.ReadObjectList<GSFPlayerAvatar>();
        }
    }
}
