/*
 * Sends a list of quest GSFOIDs and returns a list of GSFPlayerQuest. Both lists are written whole
 * after the base members and read back with ReadObjectList in the matching position.
 */
using System.Collections.Generic;

 public class GSFGetPlayerQuestsByQuestIdsSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public List<GSFOID> questIds;
        /// <summary>
        /// The list reference is stored as passed. Changes the caller makes to that list after
        /// construction and before serialization are what gets written.
        /// </summary>
        public GSFRequest( List<GSFOID> questIds )
        {
            this.questIds = questIds;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( questIds );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			questIds = input.ReadObjectList<GSFOID>(); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerQuest> playerQuests;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playerQuests );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			playerQuests = input.ReadObjectList<GSFPlayerQuest>(); 
			
		
        }

    }

}
