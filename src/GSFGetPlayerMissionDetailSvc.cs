/*
 * Looks up one player mission by GSFOID. The response returns both the mission, as a
 * GSFPlayerQuest, and a list of GSFPlayerQuest steps. It writes the single mission before the step
 * list and reads them in that order, after the base members in each direction.
 */
using System.Collections.Generic;

 public class GSFGetPlayerMissionDetailSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID playerMissionID;
        public GSFRequest( GSFOID playerMissionID )
        {
            this.playerMissionID = playerMissionID;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( playerMissionID );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			playerMissionID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public GSFPlayerQuest playerMission;

        public List<GSFPlayerQuest> playerMissionSteps;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			// The single mission is written before the list. Swapping the order here alone would
			// make DeserializeMembers read a list where a single object was written.
			output.Write( playerMission );
			
			output.Write( playerMissionSteps );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			playerMission = (GSFPlayerQuest) input.ReadObject( typeof(GSFPlayerQuest) ); 
			
			playerMissionSteps = input.ReadObjectList<GSFPlayerQuest>(); 
			
		
        }

    }

}
