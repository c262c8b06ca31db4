 /// <summary>
 /// Carries one client-service call as a request and response pair. The request holds two GSFOID
 /// values, a player and a maze, and the response holds a single GSFMazeRating. Each side writes
 /// its base members first, then its own fields, and reads them back in the same order. A field
 /// written here must therefore be read at the same position on the other side.
 /// </summary>
 public class GSFGetPlayerMazeRatingSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID playerID;

        public GSFOID mazeID;
        public GSFRequest( GSFOID playerID, GSFOID mazeID )
        {
            this.playerID = playerID;
            this.mazeID = mazeID;

        }

        /// <summary>
        /// The player ID goes before the maze ID. Both are GSFOID, so swapping the writes without
        /// swapping the reads in DeserializeMembers would exchange the two IDs without any read
        /// error.
        /// </summary>
        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( playerID );
			
			output.Write( mazeID );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			playerID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
			mazeID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public GSFMazeRating rating;

        public GSFResponse() : base()
        {


        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( rating );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			rating = (GSFMazeRating) input.ReadObject( typeof(GSFMazeRating) ); 
			
		
        }

    }

}
