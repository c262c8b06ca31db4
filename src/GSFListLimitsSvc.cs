using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Returns the response from the server to the ListLimits function of the QB.
/// </summary>
public class GSFListLimitsSvc : GSFClientService
{
    /// <summary>
    /// The request object for the ListLimits function of the QB.
    /// </summary> 
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// Create an instance of the ListLimits request with unique client ID.
        /// </summary>
        public GSFRequest()
        {
        }
    }

    /// <summary>
    /// The response object for the ListLimits function of the QB.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Every limit entry the server returns, each one a GSFLimit.
        /// </summary>
        public List<GSFLimit> limitValues;  

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // Each GSFLimit writes its own fields in turn, so the list format depends on
            // GSFLimit's layout.
            output.Write(limitValues);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The list is read after the base fields.
            limitValues = input.ReadObjectList<GSFLimit>();
        }
    }
}
