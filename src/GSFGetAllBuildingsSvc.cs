/*
 * Holds the request and reply for listing the buildings of one zone. The request writes a zone
 * GSFOID after its inherited members, and the reply writes a list of GSFBuilding after its own.
 * Both classes mirror their write order when reading.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllBuildingsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID zoneID;

        public GSFRequest(GSFOID zoneID)
        {
            this.zoneID = zoneID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(zoneID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The zone ID is read as a GSFOID object only after the base class has consumed its
            // own members.
            zoneID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFBuilding> buildings;

        /// <summary>
        /// Fields stay at their defaults here; buildings is set only by DeserializeMembers.
        /// </summary>
        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(buildings);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            buildings = input.ReadObjectList<GSFBuilding>();
        }
    }
}
