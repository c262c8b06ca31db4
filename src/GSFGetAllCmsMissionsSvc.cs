/*
 * Holds the request and reply for fetching missions by quest type. The request sends one GSFOID,
 * and the reply returns a list of GSFQuest. Each class calls the base first, then handles its own
 * field, in the same order for writing and reading.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllCmsMissionsSvc : GSFClientService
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
            // The quest type ID is read back as a GSFOID, in the position where SerializeMembers
            // wrote it.
            questTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFQuest> missions;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(missions);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The list element type here must match what the sender wrote for this position.
            missions = input.ReadObjectList<GSFQuest>();
        }
    }
}
