/*
 * Sends an interaction with an object and receives one GSFNpcItem back. The request carries the
 * owner ID, the ID of the object interacted with and an integer deltaState. The outer class
 * extends GSFClientService, but both nested classes extend GSFUserService's request and response
 * types, so their base serialization comes from there.
 */
using System.Runtime.CompilerServices;

public class GSFItemInteractionSvc : GSFClientService
{
    public class GSFRequest : GSFUserService.GSFRequest
    {
        public GSFOID ownerID;
        public GSFOID interactObjectID;
        public int deltaState;

        public GSFRequest(GSFOID ownerID, GSFOID interactObjectID, int deltaState)
        {
            this.ownerID = ownerID;
            this.interactObjectID = interactObjectID;
            this.deltaState = deltaState;
        }

        /// <summary>
        /// Writes the base fields, then ownerID, interactObjectID and deltaState;
        /// DeserializeMembers reads two GSFOID objects and one int in that order.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(ownerID);
            output.Write(interactObjectID);
            output.Write(deltaState);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            ownerID = (GSFOID)input.ReadObject(typeof(GSFOID));
            interactObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
            deltaState = input.ReadInt();
        }
    }

    public class GSFResponse : GSFUserService.GSFResponse
    {
        public GSFNpcItem npcItem;

        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(npcItem);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            npcItem = (GSFNpcItem)input.ReadObject(typeof(GSFNpcItem));
        }
    }
}
