/*
 * Sends a list of player GSFOIDs and receives two lists back, playerIDs and onlineStatuses, both
 * of GSFOID. Each list is written and read whole, with the base members first.
 */
using System.Collections.Generic;

 public class GSFGetPlayerOnlineStatusSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public List<GSFOID> playerIDs;
        public GSFRequest( List<GSFOID> playerIDs )
        {
            this.playerIDs = playerIDs;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( playerIDs );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			// The request's list is restored with a single ReadObjectList call, matching the
			// single Write of the whole list.
			playerIDs = input.ReadObjectList<GSFOID>(); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFOID> playerIDs;

        public List<GSFOID> onlineStatuses;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			// Both lists have the same element type and a fixed order, with playerIDs first.
			// Swapping them on one side only would exchange their contents without any read error.
			output.Write( playerIDs );
			
			output.Write( onlineStatuses );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			playerIDs = input.ReadObjectList<GSFOID>(); 
			
			onlineStatuses = input.ReadObjectList<GSFOID>(); 
			
		
        }

    }

}
