/*
 * Defines the messages for placing an item in the yard: a request with inventory and slot
 * identifiers, a rotation string, an object position and a list of attribute strings, and a
 * response with one update flag. The request has the same shape as the maze placement request
 * minus its maze and maze-pieces identifiers. Each message writes base members first, then its own
 * fields positionally, and its Deserialize method must read them in that same sequence.
 */
using System.Collections.Generic;

public class GSFPlaceYardItemSvc : GSFClientService
{
    public GSFPlaceYardItemSvc ()
    {
    }
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID inventoryID;
        public GSFOID slotID;
        public string rotation;
        /// <summary>
        /// Same GSFObjectPosition type the maze request uses, under the shorter field name
        /// objPosition.
        /// </summary>
        public GSFObjectPosition objPosition;
        public List<string> dynamicAttributes;
        public GSFRequest (GSFOID inventoryID,
                           GSFOID slotID,
                           string rotation,
                           GSFObjectPosition objPosition,
                           List<string> dynamicAttributes)
        {
            this.inventoryID = inventoryID;
            this.slotID = slotID;
            this.rotation = rotation;
            this.objPosition = objPosition;
            this.dynamicAttributes = dynamicAttributes;
        }
        /// <summary>
        /// Order inventoryID, slotID, rotation, objPosition, dynamicAttributes is the wire layout
        /// and must match DeserializeMembers exactly.
        /// </summary>
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (inventoryID);
            output.Write (slotID);
            output.Write (rotation);
            output.Write (objPosition);
            output.Write (dynamicAttributes);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            inventoryID = (GSFOID)input.ReadObject (typeof(GSFOID));
            slotID = (GSFOID)input.ReadObject (typeof(GSFOID));
            rotation = input.ReadString ();
            objPosition = (GSFObjectPosition)input.ReadObject (typeof(GSFObjectPosition));
            // Read last, mirroring the final write in SerializeMembers.
            dynamicAttributes = input.ReadObjectList<string> ();
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Result flag of the yard placement, read as a bool after the base response members.
        /// </summary>
        public bool isUpdated;
        public GSFResponse ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (isUpdated);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            isUpdated = input.ReadBool ();
        }
    }
}
