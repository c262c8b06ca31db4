/*
 * Holds the request and reply for listing item categories. The request serializes only its
 * inherited members. The reply writes one GSFItemCategory list after its base members and reads it
 * back in the same position.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllItemCategoriesSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFRequest()
        {
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFItemCategory> itemCategories;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(itemCategories);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Assigned only here; the constructor leaves itemCategories null.
            itemCategories = input.ReadObjectList<GSFItemCategory>();
        }
    }
}
