/// <summary>
/// Messages for a call whose request sends an optional 64-bit number and whose response returns one
/// GSFOID. Each message writes base members first and its own field after, and reads them back in
/// the same order.
/// </summary>
public class GSFDBIDToOIDSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public System.Nullable<long> dbID;
        public GSFRequest (System.Nullable<long> dbID) : base ()
        {
            this.dbID = dbID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (dbID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            // The cast to long? lets a null read back as null; unboxing null to a plain long would
            // throw.
            dbID = (System.Nullable<long>)input.ReadObject (typeof (System.Nullable<long>));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFOID oid;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (oid);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            oid = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }
    public GSFDBIDToOIDSvc() {
    }
}
