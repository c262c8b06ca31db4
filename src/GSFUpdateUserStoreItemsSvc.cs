/*
 * Defines the request and response messages for one client service call: the request carries a
 * list of GSFUserStoreItem entries, and the response returns an int status followed by a GSFOID.
 * Each message writes the base members first and then its own fields in SerializeMembers, and
 * DeserializeMembers reads them back in the same order. Any new field must be added at the same
 * position in both methods of its class.
 */
using System.Collections.Generic;
 
/// <summary>
/// Client side Stub for service: UpdateUserStoreItemsSvc
/// </summary>
public class GSFUpdateUserStoreItemsSvc : GSFClientService
{
	public GSFUpdateUserStoreItemsSvc() {}

    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The list is sent whole. DeserializeMembers rebuilds it as a new list via ReadObjectList,
        /// so the element type here and in that call must match.
        /// </summary>
        public List<GSFUserStoreItem> userStoreItems;

        public GSFRequest(List<GSFUserStoreItem> userStoreItems)
        {
            this.userStoreItems = userStoreItems;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The whole list is passed to the general Write, and the reading side rebuilds it with
            // ReadObjectList of GSFUserStoreItem.
            output.Write(this.userStoreItems);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            this.userStoreItems = input.ReadObjectList<GSFUserStoreItem>();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Status is an int, and the code assigns no meaning to its values.
        /// </summary>
        public int status;
        public GSFOID inventoryID;
        public GSFResponse() {}
        
        public override void SerializeMembers(         
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The int status is written before the inventory GSFOID, and DeserializeMembers reads
            // ReadInt then ReadObject in that same order.
            output.Write(this.status);
            output.Write(this.inventoryID);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            this.status = input.ReadInt();
            // ReadObject is given the GSFOID type and the result is cast; the status must already
            // have been read, or the id read would start at the wrong position.
            this.inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
}
