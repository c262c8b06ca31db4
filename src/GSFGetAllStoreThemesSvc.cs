/*
 * Holds the request and reply for a store's themes. Unlike its neighbours, the nested classes
 * extend GSFService.GSFRequest and GSFService.GSFResponse, so their inherited stream prefix comes
 * from those classes. The request adds one store GSFOID, and the reply adds a GSFStoreTheme list.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllStoreThemesSvc : GSFClientService
{
    public class GSFRequest : GSFService.GSFRequest
    {
        public GSFOID storeID;

        public GSFRequest(GSFOID storeID)
        {
            this.storeID = storeID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(storeID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Read after GSFService's members, in the position where SerializeMembers wrote the
            // store ID.
            storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFService.GSFResponse
    {
        public List<GSFStoreTheme> storeThemes;

        /// <summary>
        /// storeThemes is set only by DeserializeMembers.
        /// </summary>
        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(storeThemes);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            storeThemes = input.ReadObjectList<GSFStoreTheme>();
        }
    }
}
