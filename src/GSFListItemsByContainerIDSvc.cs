/*
 * Lists the GSFUserStoreItem records for one player container. The request sends only
 * playerContainerID after its base fields, and the response reads back a list of GSFUserStoreItem.
 * It uses the same response list type as GSFListItemByPlayerSvc, but its request carries no player
 * ID.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Return the response from the server to the ListItemsByContainerID function of the QB.
/// </summary>
public class GSFListItemsByContainerIDSvc : GSFClientService
{
    /// <summary>
    /// Request holding the single container ID, serialized as a GSFOID object.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerContainerID;

        /// <summary>
        /// Create an instance of the ListItemsByContainerID request with unique client ID.
        /// </summary>
        public GSFRequest(GSFOID playerContainerID)
        {
            this.playerContainerID = playerContainerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerContainerID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFUserStoreItem> userStoreItems;  

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(userStoreItems);
        }

        /// <summary>
        /// The base fields are read first so that the read position matches the layout
        /// SerializeMembers wrote before the list is read.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            userStoreItems = input.ReadObjectList<GSFUserStoreItem>();
        }
    }
}
