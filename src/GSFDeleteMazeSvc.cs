/// <summary>
/// Messages for a call whose request sends one maze ID, written after the base members and read
/// back in the same order; the response adds no fields and uses the base serialization.
/// </summary>
public class GSFDeleteMazeSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID mazeID;
        public GSFRequest (GSFOID mazeID) : base ()
        {
            this.mazeID = mazeID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (mazeID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            mazeID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {

        public GSFResponse () : base ()
        {
        }
    }
    public GSFDeleteMazeSvc() {
    }
}
