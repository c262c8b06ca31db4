/*
 * Pairs an empty request, which sends only the base request members, with a response holding a
 * List<GSFMazeThumbnail>. The list is written after the base members and read back with
 * ReadObjectList in that same position.
 */
using System.Collections.Generic;

 public class GSFGetPlayerMazeThumbnailsSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFMazeThumbnail> thumbnails;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( thumbnails );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			thumbnails = input.ReadObjectList<GSFMazeThumbnail>(); 
			
		
        }

    }

}
