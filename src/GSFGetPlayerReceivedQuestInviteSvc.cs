/*
 * Sends a host player GSFOID and an integer action, and returns a list of GSFPlayerQuestInvite.
 * This is the same response shape as the quest-invite service that takes an invitee. Request and
 * response write their base members first and read everything back in write order.
 */
using System.Collections.Generic;

 public class GSFGetPlayerReceivedQuestInviteSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID hostPlayerID;

        public int action;
        public GSFRequest( GSFOID hostPlayerID, int action )
        {
            this.hostPlayerID = hostPlayerID;
            this.action = action;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			// hostPlayerID is written before action, and DeserializeMembers follows with
			// ReadObject then ReadInt. The two sides must be changed together.
			output.Write( hostPlayerID );
			
			output.Write( action );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			hostPlayerID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
			action = input.ReadInt(); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerQuestInvite> playerQuestInvites;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playerQuestInvites );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// One ReadObjectList call restores the whole invite list written by SerializeMembers.
			playerQuestInvites = input.ReadObjectList<GSFPlayerQuestInvite>(); 
			
		
        }

    }

}
