/*
 * Sends three integers and a list of strings to fetch player missions, and returns a list of
 * GSFPlayerQuest. The request fields travel in declared order, limit, offset, action, then
 * hierarchies, each after the base members.
 */
using System.Collections.Generic;

 public class GSFGetPlayerMissionsSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public int limit;

        public int offset;

        public int action;

        public List<string> hierarchies;
        public GSFRequest( int limit, int offset, int action, List<string> hierarchies )
        {
            this.limit = limit;
            this.offset = offset;
            this.action = action;
            this.hierarchies = hierarchies;

        }

        /// <summary>
        /// For GSFRequest(20, 40, 1, list), this writes 20, 40 and 1 as ints and then the list.
        /// DeserializeMembers then restores limit = 20, offset = 40 and action = 1 by calling
        /// ReadInt in the same sequence.
        /// </summary>
        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( limit );
			
			output.Write( offset );
			
			output.Write( action );
			
			output.Write( hierarchies );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			limit = input.ReadInt(); 
			
			offset = input.ReadInt(); 
			
			action = input.ReadInt(); 
			
			// hierarchies is read last, matching its position after the three ints in
			// SerializeMembers.
			hierarchies = input.ReadObjectList<string>(); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerQuest> playerMissions;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playerMissions );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			playerMissions = input.ReadObjectList<GSFPlayerQuest>(); 
			
		
        }

    }

}
