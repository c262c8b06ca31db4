/*
 * Holds the request and reply for a store's featured items. The request writes one store GSFOID
 * after its inherited members, and the reply writes a list of GSFStoreItem. Each class reads its
 * fields in the order it writes them.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllFeaturedItemsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID storeID;

        public GSFRequest(GSFOID storeID)
        {
            this.storeID = storeID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(storeID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The store ID is read as a GSFOID, following the base members just as it was written.
            storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFStoreItem> storeItems;

        /// <summary>
        /// storeItems stays null until DeserializeMembers fills it.
        /// </summary>
        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(storeItems);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            storeItems = input.ReadObjectList<GSFStoreItem>();
        }
    }
}
