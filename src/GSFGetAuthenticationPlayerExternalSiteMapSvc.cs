/// <summary>
/// Holds the request and reply for an external-site authentication lookup. The request writes three
/// strings (site name, user ID, password) after its base members, and the reply returns one token
/// string. Because all three request fields are strings, the stream cannot tell them apart, so
/// their order in SerializeMembers and DeserializeMembers must stay identical.
/// </summary>
public class GSFGetAuthenticationPlayerExternalSiteMapSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public string siteName;
        public string userId;
        public string password;

        public GSFRequest(string siteName, string userId, string password)
        {
            this.siteName = siteName;
            this.userId = userId;
            this.password = password;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(siteName);
            output.Write(userId);
            // A request built with ("s", "u", "p") is written as the base members, then "s", "u",
            // "p".
            output.Write(password);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            siteName = input.ReadString();
            userId = input.ReadString();
            password = input.ReadString();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public string token;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(token);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The token is the only field the reply adds after its base members.
            token = input.ReadString();
        }
    }
}
