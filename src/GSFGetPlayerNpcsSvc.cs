/*
 * Requests the NPCs for a player in a zone, given as two GSFOID values, and receives a list of
 * GSFNPC. The outer class derives from GSFClientService, but both nested types derive from
 * GSFUserService's request and response. The base members written first therefore come from
 * GSFUserService.
 */
using System.Collections.Generic;

 public class GSFGetPlayerNpcsSvc : GSFClientService 
{

    public class GSFRequest : GSFUserService.GSFRequest 
    {

        public GSFOID playerID;

        public GSFOID zoneID;
        public GSFRequest( GSFOID playerID, GSFOID zoneID )
        {
            this.playerID = playerID;
            this.zoneID = zoneID;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			// playerID comes before zoneID. Both are GSFOID, so changing the order on one side
			// only would silently exchange the two values rather than fail.
			output.Write( playerID );
			
			output.Write( zoneID );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			playerID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
			zoneID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
        }
    }



    public class GSFResponse : GSFUserService.GSFResponse 
    {

        public List<GSFNPC> npcs;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( npcs );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			npcs = input.ReadObjectList<GSFNPC>(); 
			
		
        }

    }

}
