/*
 * Sends search criteria together with a player GSFOID and receives a list of GSFPlayerMaze. The
 * request writes its base members, then searchCriteria, then playerID, and its DeserializeMembers
 * reads them in that order. The response does the same with its single list.
 */
using System.Collections.Generic;

 public class GSFGetPlayerMazesSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFPlayerMazeCriteria searchCriteria;

        public GSFOID playerID;
        public GSFRequest( GSFPlayerMazeCriteria searchCriteria, GSFOID playerID )
        {
            this.searchCriteria = searchCriteria;
            this.playerID = playerID;

        }

        /// <summary>
        /// The criteria precede the player ID on the wire. Reordering these writes without changing
        /// DeserializeMembers would cast the criteria object to GSFOID and fail.
        /// </summary>
        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( searchCriteria );
			
			output.Write( playerID );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			searchCriteria = (GSFPlayerMazeCriteria) input.ReadObject( typeof(GSFPlayerMazeCriteria) ); 
			
			playerID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerMaze> mazes;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( mazes );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// ReadObjectList yields the whole maze list in one call, matching the single
			// output.Write of the list.
			mazes = input.ReadObjectList<GSFPlayerMaze>(); 
			
		
        }

    }

}
