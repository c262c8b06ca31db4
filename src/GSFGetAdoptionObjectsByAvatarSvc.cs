/*
 * Holds the request and reply for the adoption items tied to one avatar. The request sends a
 * single GSFOID after its base members, and the reply returns a list of GSFAvatarAdoptionItem.
 * Each class reads its fields in the same order it writes them.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAdoptionObjectsByAvatarSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID avatarId;

        public GSFRequest(GSFOID avatarId)
        {
            this.avatarId = avatarId;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(avatarId);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // ReadObject is given the GSFOID type and its result is cast back. It runs after the
            // base members, as the write order requires.
            avatarId = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFAvatarAdoptionItem> avatarAdoptionItems;

        /// <summary>
        /// Leaves avatarAdoptionItems null until DeserializeMembers assigns the list read from
        /// input.
        /// </summary>
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(avatarAdoptionItems);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            avatarAdoptionItems = input.ReadObjectList<GSFAvatarAdoptionItem>();
        }
    }
}
