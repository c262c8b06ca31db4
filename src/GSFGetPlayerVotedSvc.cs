/*
 * Sends two booleans and receives a list of GSFPlayerVoted together with two integers. The request
 * writes active, then unRedeemed. The response writes the list, then remainingTime_Seconds, then
 * myCurrentRank. Both come after the base members and are read back in the same order.
 */
using System.Collections.Generic;

 public class GSFGetPlayerVotedSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public bool active;

        public bool unRedeemed;
        public GSFRequest( bool active, bool unRedeemed )
        {
            this.active = active;
            this.unRedeemed = unRedeemed;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			// Both fields are bools, so swapping the writes without swapping the reads would flip
			// their meaning with no read error.
			output.Write( active );
			
			output.Write( unRedeemed );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			active = input.ReadBool(); 
			
			unRedeemed = input.ReadBool(); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerVoted> playerVotes;

        public int remainingTime_Seconds;

        public int myCurrentRank;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playerVotes );
			
			output.Write( remainingTime_Seconds );
			
			output.Write( myCurrentRank );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// After the list, the two ReadInt calls fill remainingTime_Seconds, then
			// myCurrentRank. For example, a response written as the list plus 120 and 5 restores
			// those values in that order.
			playerVotes = input.ReadObjectList<GSFPlayerVoted>(); 
			
			remainingTime_Seconds = input.ReadInt(); 
			
			myCurrentRank = input.ReadInt(); 
			
		
        }

    }

}
