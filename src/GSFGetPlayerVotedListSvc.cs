/*
 * Sends a vote count type GSFOID, an int and a bool, and returns a list of GSFPlayerVoted. Each
 * request field is read with the call matching its type, ReadObject, ReadInt or ReadBool, in write
 * order after the base members.
 */
using System.Collections.Generic;

 public class GSFGetPlayerVotedListSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID voteCountType;

        public int retrievedCnt;

        public bool retrieveBlob;
        /// <summary>
        /// GSFRequest(type, 25, true) sets retrievedCnt = 25 and retrieveBlob = true, which are
        /// written as the object, then 25, then true.
        /// </summary>
        public GSFRequest( GSFOID voteCountType, int retrievedCnt, bool retrieveBlob )
        {
            this.voteCountType = voteCountType;
            this.retrievedCnt = retrievedCnt;
            this.retrieveBlob = retrieveBlob;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( voteCountType );
			
			output.Write( retrievedCnt );
			
			output.Write( retrieveBlob );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			voteCountType = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
			retrievedCnt = input.ReadInt(); 
			
			// The bool is last on both sides, so a new field must have its write and its read
			// added at the same position.
			retrieveBlob = input.ReadBool(); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerVoted> playervoteList;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playervoteList );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			playervoteList = input.ReadObjectList<GSFPlayerVoted>(); 
			
		
        }

    }

}
