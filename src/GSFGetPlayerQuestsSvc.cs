/*
 * Requests player quests with three integers and an NPC GSFOID, returning a list of
 * GSFPlayerQuest. The request field order is limit, offset, action, npcID on both write and read,
 * always after the base members. The response carries only its list.
 */
using System.Collections.Generic;

 public class GSFGetPlayerQuestsSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public int limit;

        public int offset;

        public int action;

        public GSFOID npcID;
        public GSFRequest( int limit, int offset, int action, GSFOID npcID )
        {
            this.limit = limit;
            this.offset = offset;
            this.action = action;
            this.npcID = npcID;

        }

        /// <summary>
        /// For GSFRequest(10, 0, 3, npc), the stream after the base members holds the ints 10, 0
        /// and 3, followed by the npc object. DeserializeMembers restores them into the same
        /// fields.
        /// </summary>
        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( limit );
			
			output.Write( offset );
			
			output.Write( action );
			
			output.Write( npcID );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			limit = input.ReadInt(); 
			
			offset = input.ReadInt(); 
			
			action = input.ReadInt(); 
			
			// The ints are read with ReadInt while the NPC is read as a typed object, matching how
			// each was written.
			npcID = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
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
