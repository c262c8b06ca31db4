 /// <summary>
 /// Sends one string token and receives one string world name. Both travel as plain strings,
 /// written with output.Write and read with ReadString, each after the base members.
 /// </summary>
 public class GSFGetPlayerWorldnameByGasIdSvc : GSFClientService 
{

    public class GSFRequest : GSFClientService.GSFRequest 
    {

        public string gasToken;
        public GSFRequest( string gasToken )
        {
            this.gasToken = gasToken;

        }

        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

            
			// The token is the request's only field, so it follows the base members directly and
			// is the last value DeserializeMembers reads.
			output.Write( gasToken );
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
            
			
			gasToken = input.ReadString(); 
			
		
        }
    }



    public class GSFResponse : GSFClientService.GSFResponse 
    {

        public string worldName;

        public GSFResponse() : base()
        {


        }




        public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
        {
            base.SerializeMembers( protocol, output );

			
			output.Write( worldName );
			
		
        }

        public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
        {
            base.DeserializeMembers( protocol, input );
			
			// As the sole response field, worldName is restored right after the base response
			// members.
			worldName = input.ReadString(); 
			
		
        }

    }

}
