/*
 * Sends a chat group GSFOID and receives a list of GSFPlayerGroupMember. Each nested type calls
 * its base serializer before handling its own field, and its deserializer reads in the same order,
 * so the base fields always precede the service fields on the wire.
 */
using System.Collections.Generic;

 public class GSFGetPrivateChatGroupMembersSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public GSFOID playerChatGroupId;
        /// <summary>
        /// Only this constructor is declared, so there is no parameterless one and a group ID must
        /// be given at construction.
        /// </summary>
        public GSFRequest( GSFOID playerChatGroupId )
        {
            this.playerChatGroupId = playerChatGroupId;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			output.Write( playerChatGroupId );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			playerChatGroupId = (GSFOID) input.ReadObject( typeof(GSFOID) ); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public List<GSFPlayerGroupMember> playerChatPrivateGroupMembers;

        public GSFResponse() : base()
        {

        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( playerChatPrivateGroupMembers );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// The type argument fixes the element type, which must match the list written in
			// SerializeMembers.
			playerChatPrivateGroupMembers = input.ReadObjectList<GSFPlayerGroupMember>(); 
			
		
        }

    }

}
