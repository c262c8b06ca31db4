/*
 * Holds the request and reply for a store's items. The request sends two GSFOIDs, an int of flags
 * and an event name string, and the reply returns a GSFStoreItem list. Reading must follow the
 * exact write order: store, category, flags, name. Swapping the two IDs would be invisible to the
 * stream, since both are read as the same type.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllStoreItemsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID storeID;
        public GSFOID categoryID;
        /// <summary>
        /// Sent as a plain int; no bit meanings are interpreted in this class.
        /// </summary>
        public int flags;
        public string completionEventName;

        public GSFRequest(GSFOID storeID, GSFOID categoryID, int flags, string completionEventName)
        {
            this.storeID = storeID;
            this.categoryID = categoryID;
            this.flags = flags;
            this.completionEventName = completionEventName;
        }

        /// <summary>
        /// A request built with (store, category, 3, "done") is written as the base members, the
        /// store OID, the category OID, 3, then "done".
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(storeID);
            output.Write(categoryID);
            output.Write(flags);
            output.Write(completionEventName);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
            categoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
            flags = input.ReadInt();
            // The string is read last because it was written last.
            completionEventName = input.ReadString();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFStoreItem> storeItems;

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
