 
/// <summary>
/// Client side Stub for service: UpdateTokenPlayerExternalSiteMapSvc
/// </summary>
public class GSFUpdateTokenPlayerExternalSiteMapSvc : GSFClientService
{
	public GSFUpdateTokenPlayerExternalSiteMapSvc() {}

    /// <summary>
    /// Request with one GSFOID followed by three strings: siteName, sitePlayerId, and token,
    /// written after the base request members.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerId;
        public string siteName;
        public string sitePlayerId;
        public string token;

        public GSFRequest(GSFOID playerId,
                          string siteName,
                          string sitePlayerId,
                          string token)
        {
            this.playerId = playerId;
            this.siteName = siteName;
            this.sitePlayerId = sitePlayerId;
            this.token = token;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);

            // The id goes first and the three strings follow. Because the strings share one type,
            // writing them in an order different from the reads in DeserializeMembers would
            // exchange values between fields without any error.
            output.Write(this.playerId);
            output.Write(this.siteName);
            output.Write(this.sitePlayerId);
            output.Write(this.token);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);

            // The reads mirror the writes above one for one: ReadObject with GSFOID for the id,
            // then three ReadString calls for siteName, sitePlayerId and token.
            this.playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.siteName = input.ReadString();
            this.sitePlayerId = input.ReadString();
            this.token = input.ReadString();
        }
    }

    /// <summary>
    /// Response that reports a single success flag after the base response members.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        public bool success;
        
        public GSFResponse() {}

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.success);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Read with ReadBool; it is the only field this response adds to the base members.
            this.success = input.ReadBool();
        }
    }
}
