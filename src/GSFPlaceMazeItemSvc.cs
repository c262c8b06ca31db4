/*
 * Defines the wire messages for a client service call that places an item in a player maze. The
 * request carries inventory, maze, maze-pieces and slot identifiers, a rotation string, an object
 * position and a list of attribute strings, and the response carries one update flag. Each message
 * writes its base members first and then its own fields in a fixed order, and its Deserialize
 * method reads them back in exactly that order, so the two methods must always change together.
 * The outer service class has no fields of its own and just groups the two message types.
 */
using System.Collections.Generic;

public class GSFPlaceMazeItemSvc : GSFClientService
{
    public GSFPlaceMazeItemSvc ()
    {
    }
    /// <summary>
    /// Fields are set by the constructor on the sending side, or overwritten by DeserializeMembers
    /// when a request is read back from a stream.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID inventoryID;
        public GSFOID playerMazeID;
        public GSFOID playerMazePiecesID;
        public GSFOID slotID;
        /// <summary>
        /// Kept as a string and passed through unchanged; nothing here parses or validates it.
        /// </summary>
        public string rotation;
        public GSFObjectPosition objectPosition;
        public List<string> dynamicAttributes;
        public GSFRequest (GSFOID inventoryID,
                           GSFOID playerMazeID,
                           GSFOID playerMazePiecesID,
                           GSFOID slotID,
                           string rotation,
                           GSFObjectPosition objectPosition,
                           List<string> dynamicAttributes)
        {
            this.inventoryID = inventoryID;
            this.playerMazeID = playerMazeID;
            this.playerMazePiecesID = playerMazePiecesID;
            this.slotID = slotID;
            this.rotation = rotation;
            this.objectPosition = objectPosition;
            this.dynamicAttributes = dynamicAttributes;
        }
        /// <summary>
        /// Fields go out by position with no names or tags, so this order is the wire format;
        /// adding or moving a write without the same change in DeserializeMembers shifts every
        /// later value.
        /// </summary>
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (inventoryID);
            output.Write (playerMazeID);
            output.Write (playerMazePiecesID);
            output.Write (slotID);
            output.Write (rotation);
            output.Write (objectPosition);
            output.Write (dynamicAttributes);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            // Mirrors SerializeMembers: base members, then four GSFOID values, the rotation
            // string, the GSFObjectPosition and finally the string list.
            base.DeserializeMembers (protocol, input);
            inventoryID = (GSFOID)input.ReadObject (typeof(GSFOID));
            playerMazeID = (GSFOID)input.ReadObject (typeof(GSFOID));
            playerMazePiecesID = (GSFOID)input.ReadObject (typeof(GSFOID));
            slotID = (GSFOID)input.ReadObject (typeof(GSFOID));
            rotation = input.ReadString ();
            objectPosition = (GSFObjectPosition)input.ReadObject (typeof(GSFObjectPosition));
            dynamicAttributes = input.ReadObjectList<string> ();
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Single result flag, written and read as a bool after the base response members.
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
