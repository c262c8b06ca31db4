/*
 * Holds the request and reply for listing craftable items. The request adds no fields or
 * overrides, so only what GSFClientService.GSFRequest writes goes on the wire. The reply appends a
 * single GSFCraftableItem list after its base members.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllCraftableItemsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFRequest()
        {
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFCraftableItem> craftedItems;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(craftedItems);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Reads the list after the base members, mirroring SerializeMembers.
            craftedItems = input.ReadObjectList<GSFCraftableItem>();
        }
    }
}
