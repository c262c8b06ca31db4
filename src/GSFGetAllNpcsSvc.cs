/*
 * Holds the request and reply for fetching NPCs. Although the outer class derives from
 * GSFClientService, the nested classes extend GSFUserService.GSFRequest and
 * GSFUserService.GSFResponse, so the inherited part of each stream is whatever those classes
 * write. The request then adds a list of NPC IDs and a bool, and the reply adds a GSFNPC list.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllNpcsSvc : GSFClientService
{
    public class GSFRequest : GSFUserService.GSFRequest
    {
        public List<GSFOID> npcIDs;
        public bool filterByPlayer;

        /// <summary>
        /// The explicit base() call runs GSFUserService.GSFRequest's parameterless constructor
        /// before these fields are set.
        /// </summary>
        public GSFRequest(List<GSFOID> npcIDs, bool filterByPlayer) : base()
        {
            this.npcIDs = npcIDs;
            this.filterByPlayer = filterByPlayer;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(npcIDs);
            // The bool goes after the ID list; DeserializeMembers reads it in the same order.
            output.Write(filterByPlayer);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            npcIDs = input.ReadObjectList<GSFOID>();
            filterByPlayer = input.ReadBool();
        }
    }

    public class GSFResponse : GSFUserService.GSFResponse
    {
        public List<GSFNPC> npcs;

        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(npcs);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            npcs = input.ReadObjectList<GSFNPC>();
        }
    }
}
