using System.Collections.Generic;

/// <summary>
/// The start private chat group service is used to start a private chat group.
/// </summary>
public class GSFStartPrivateChatGroupSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The player IDs.
        /// </summary>
        public List<GSFOID> playerIds;
        /// <summary>
        /// The group name.
        /// </summary>
        public string groupName;

        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(List<GSFOID> playerIds, string groupName) {
            // The list is kept by reference, so later changes by the caller show up when the
            // request is serialized.
            this.playerIds = playerIds;
            this.groupName = groupName;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // The player list goes before the group name; DeserializeMembers reads in the same
            // order.
            output.Write(this.playerIds);
            output.Write(this.groupName);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // An empty list and a null list may travel differently on the wire, depending on how
            // the protocol writes lists.
            this.playerIds = input.ReadObjectList<GSFOID>();
            // The group name is read after the list, matching the write order.
            this.groupName = input.ReadString();
        }
    }

    /// <summary>
    /// The response class.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// The playerChatPrivateGroupId.
        /// </summary>
        public GSFOID playerChatPrivateGroupId;
    
        /// <summary>
        /// Constructs a new response.
        /// </summary>
        public GSFResponse() 
            : base() {
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // Only the new group's ID follows the base fields.
            output.Write(this.playerChatPrivateGroupId);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // This must stay the only read after the base fields, or the stream misaligns.
            this.playerChatPrivateGroupId = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
}
