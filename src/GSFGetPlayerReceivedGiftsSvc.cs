/*
 * Sends an integer action and a sender GSFOID, and returns a list of GSFPlayerGift. Here the int
 * comes before the GSFOID, the reverse of the quest-invite requests, and DeserializeMembers reads
 * them in that same order.
 */
using System.Collections.Generic;

 public class GSFGetPlayerReceivedGiftsSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public int action;

        public GSFOID fromPlayerID;
        public GSFRequest( int action, GSFOID fromPlayerID )
        {
            this.action = action;
            this.fromPlayerID = fromPlayerID;

        }

        /// <summary>
        /// The write order matters: if the GSFOID were read first, ReadObject would start where the
        /// int was written and misalign the rest.
        /// </summary>
        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( action );
			
			output.Write( fromPlayerID );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			action = input.ReadInt(); 
			
			fromPlayerID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerGift> playerGifts;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playerGifts );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// The gift list is the only response field, so it is read right after the base
			// members.
			playerGifts = input.ReadObjectList<GSFPlayerGift>(); 
			
		
        }

    }

}
