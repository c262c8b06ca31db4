 /// <summary>
 /// Requests one maze's thumbnail by GSFOID and returns a single GSFMazeThumbnail. The request
 /// writes its base members, then the maze ID. The response writes its base members, then the
 /// thumbnail. Each reads back in the matching order.
 /// </summary>
 public class GSFGetPlayerMazeThumbnailSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID mazeID;
        public GSFRequest( GSFOID mazeID )
        {
            this.mazeID = mazeID;

        }

        /// <summary>
        /// base.SerializeMembers runs first so the base fields lead the stream, and
        /// DeserializeMembers relies on that same order.
        /// </summary>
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

        public GSFMazeThumbnail thumbnail;

        public GSFResponse() : base()
        {


        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( thumbnail );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// The expected type is passed to ReadObject and the result is cast, so this read must
			// line up with the thumbnail written by SerializeMembers.
			thumbnail = (GSFMazeThumbnail) input.ReadObject( typeof(GSFMazeThumbnail) ); 
			
		
        }

    }

}
