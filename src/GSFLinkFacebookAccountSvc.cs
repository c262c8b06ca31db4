/*
 * Links the player given by playerID to the string facebookUserID. The request writes those two
 * values after its base fields, and the response adds nothing of its own.
 */
using System.Runtime.CompilerServices;

public class GSFLinkFacebookAccountSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerID;
        public string facebookUserID;

        public GSFRequest(GSFOID playerID, string facebookUserID)
        {
            this.playerID = playerID;
            this.facebookUserID = facebookUserID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerID);
            output.Write(facebookUserID);
        }

        /// <summary>
        /// Reads the GSFOID before the string, the order in which SerializeMembers wrote them, so
        /// the two methods must change together.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
            facebookUserID = input.ReadString();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFResponse()
        {
        }
    }
}
