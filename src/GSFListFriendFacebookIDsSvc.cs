/*
 * Sends a request with no parameters beyond the base request and receives friendFacebookIDs, a
 * list of strings.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class GSFListFriendFacebookIDsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFRequest()
        {
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<string> friendFacebookIDs;

        public GSFResponse()
        {
        }

               public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
			output.Write(friendFacebookIDs);
        }

               /// <summary>
               /// Reads the string list with ReadObjectList&lt;string&gt;, the counterpart of the
               /// single list write in SerializeMembers.
               /// </summary>
               public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
			 friendFacebookIDs = input.ReadObjectList<string>();
        }
    }
}
