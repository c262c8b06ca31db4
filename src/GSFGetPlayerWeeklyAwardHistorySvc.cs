/*
 * Uses a request that adds no fields, only an explicit parameterless constructor, so only the base
 * request members go out. The response returns a list of GSFPlayerWeeklyAward, written and read
 * after the base members.
 */
using System.Collections.Generic;

 public class GSFGetPlayerWeeklyAwardHistorySvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {



        public GSFRequest() 
        {
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerWeeklyAward> playerWeeklyAwards;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playerWeeklyAwards );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			playerWeeklyAwards = input.ReadObjectList<GSFPlayerWeeklyAward>(); 
			
		
        }

    }

}
