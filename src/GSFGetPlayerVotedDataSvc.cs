 /// <summary>
 /// Requests one vote entry by GSFOID and receives its ID, a mime type GSFOID and a raw byte array.
 /// The response writes playerVoteID, mimeTypeID and instanceState after the base members and reads
 /// them back in that order.
 /// </summary>
 public class GSFGetPlayerVotedDataSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID playerVoteID;
        public GSFRequest( GSFOID playerVoteID )
        {
            this.playerVoteID = playerVoteID;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( playerVoteID );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			playerVoteID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public GSFOID playerVoteID;

        public GSFOID mimeTypeID;

        public byte[] instanceState;

        public GSFResponse() : base()
        {


        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playerVoteID );
			
			output.Write( mimeTypeID );
			
			// The byte array is written directly and restored with ReadByteArray rather than
			// ReadObject, so its encoding is whatever those two methods share.
			output.Write( instanceState );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// Both GSFOIDs share a type, so swapping these first two reads would exchange the IDs
			// without any error.
			playerVoteID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
			mimeTypeID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
			instanceState = input.ReadByteArray(); 
			
		
        }

    }

}
