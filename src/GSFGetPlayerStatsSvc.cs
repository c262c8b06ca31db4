/*
 * Uses a request with no fields of its own, so only the base request members are sent. The
 * response's single field, a list of GSFPlayerStats, is written and read after the base members.
 */
using System.Collections.Generic;

 public class GSFGetPlayerStatsSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerStats> playerStats;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playerStats );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			playerStats = input.ReadObjectList<GSFPlayerStats>(); 
			
		
        }

    }

}
