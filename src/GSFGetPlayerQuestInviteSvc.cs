/*
 * Sends an invitee player GSFOID and an integer action, and returns a list of
 * GSFPlayerQuestInvite. The request writes its base members, the GSFOID, then the int. The
 * response writes its base members, then its list. Each DeserializeMembers reads in the same
 * order.
 */
using System.Collections.Generic;

 public class GSFGetPlayerQuestInviteSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID inviteePlayerID;

        public int action;
        /// <summary>
        /// Building GSFRequest(id, 2) gives inviteePlayerID = id and action = 2, which go out as an
        /// object followed by an int.
        /// </summary>
        public GSFRequest( GSFOID inviteePlayerID, int action )
        {
            this.inviteePlayerID = inviteePlayerID;
            this.action = action;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( inviteePlayerID );
			
			output.Write( action );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			inviteePlayerID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
			// action is read with ReadInt after the GSFOID, mirroring the write order. Reading it
			// first would misalign every later field.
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
			
			playerQuestInvites = input.ReadObjectList<GSFPlayerQuestInvite>(); 
			
		
        }

    }

}
