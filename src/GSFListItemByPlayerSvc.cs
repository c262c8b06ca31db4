/*
 * Lists a player's store items. The request names a player and a player container, both by GSFOID,
 * and the response returns a list of GSFUserStoreItem. Each nested class writes the base fields
 * first, then its own, and reads them back in the same sequence.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Return the response from the server to the ListItemByPlayer function of the QB.
/// </summary>
public class GSFListItemByPlayerSvc : GSFClientService
{
    /// <summary>
    /// Request that carries playerID and playerContainerID, both sent as GSFOID objects.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerID;
        public GSFOID playerContainerID;

        /// <summary>
        /// Create an instance of the ListItemByPlayer request with unique client ID.
        /// </summary>
        public GSFRequest(GSFOID playerID, GSFOID playerContainerID)
        {
            this.playerID = playerID;
            this.playerContainerID = playerContainerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerID);
            output.Write(playerContainerID);
        }

        /// <summary>
        /// Reads playerID before playerContainerID, the order in which SerializeMembers wrote them.
        /// Because both values are GSFOID, swapping the reads would not fail; it would silently
        /// exchange the two IDs.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
            playerContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// Response holding only userStoreItems, read with ReadObjectList after the base fields.
    /// </summary>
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

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            userStoreItems = input.ReadObjectList<GSFUserStoreItem>();
        }
    }
}
