/*
 * Holds the request and reply for fetching quests by quest type. The request writes one GSFOID,
 * and the reply writes a GSFQuest list. Each class writes after its base members and reads in the
 * same order.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllQuestsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID questTypeID;

        public GSFRequest(GSFOID questTypeID)
        {
            this.questTypeID = questTypeID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(questTypeID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The quest type ID is read as a GSFOID after the base members, mirroring
            // SerializeMembers.
            questTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFQuest> quests;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(quests);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The element type must match what the sender wrote at this point in the stream.
            quests = input.ReadObjectList<GSFQuest>();
        }
    }
}
