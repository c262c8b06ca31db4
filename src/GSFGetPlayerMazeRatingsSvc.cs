/*
 * Defines a request with no fields of its own, so only the base request members are sent. The
 * response carries a list of GSFMazeRating, written after the base members and read back with
 * ReadObjectList in the same position.
 */
using System.Collections.Generic;

 public class GSFGetPlayerMazeRatingsSvc : GSFClientService 
{

    /// <summary>
    /// Adds no members, so serialization is left entirely to the base request.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest 
    {

    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFMazeRating> rating;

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
			
			rating = input.ReadObjectList<GSFMazeRating>(); 
			
		
        }

    }

}
