/*
 * Holds the request and reply for fetching assets by a list of object IDs. The request writes a
 * GSFOID list and the reply writes a GSFAssetContainer list, each after its base members. Reading
 * mirrors the writing.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAssetsByOIDsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public List<GSFOID> oids;

        public GSFRequest(List<GSFOID> oids)
        {
            // The caller's list is stored by reference.
            this.oids = oids;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(oids);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            oids = input.ReadObjectList<GSFOID>();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFAssetContainer> assets;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(assets);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Nothing here requires the reply list to have the same count or order as the
            // requested oids.
            assets = input.ReadObjectList<GSFAssetContainer>();
        }
    }
}
