 /// <summary>
 /// Sends a single maze GSFOID in the request and returns one GSFPlayerMaze in the response. Both
 /// nested types serialize their base members before their own field and deserialize in the same
 /// order.
 /// </summary>
 public class GSFGetPlayerMazeSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID mazeID;
        /// <summary>
        /// Only this constructor is declared, so the request has no parameterless constructor and
        /// the maze ID must be supplied when it is built.
        /// </summary>
        public GSFRequest( GSFOID mazeID )
        {
            this.mazeID = mazeID;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( mazeID );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			mazeID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public GSFPlayerMaze maze;

        public GSFResponse() : base()
        {


        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( maze );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// ReadObject returns an object that is cast to GSFPlayerMaze, so a non-null value of
			// another type at this position throws InvalidCastException.
			maze = (GSFPlayerMaze) input.ReadObject( typeof(GSFPlayerMaze) ); 
			
		
        }

    }

}
