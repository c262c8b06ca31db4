/*
 * Sends one player quest GSFOID and receives a list of GSFOID named inviteePlayerIDs. The request
 * writes and reads its single ID after the base members, and the response does the same with its
 * list.
 */
using System.Collections.Generic;

 public class GSFGetPlayersInQuestSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID playerQuestID;
        /// <summary>
        /// The constructor sets the only request field, so a request built with it carries just the
        /// base members and this ID.
        /// </summary>
        public GSFRequest( GSFOID playerQuestID )
        {
            this.playerQuestID = playerQuestID;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( playerQuestID );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			playerQuestID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFOID> inviteePlayerIDs;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( inviteePlayerIDs );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// The list is restored in one ReadObjectList call, matching the single Write of the
			// whole list.
			inviteePlayerIDs = input.ReadObjectList<GSFOID>(); 
			
		
        }

    }

}
