/// <summary>
/// Messages for a call whose request sends a template ID and an open flag and whose response
/// returns one village ID. Base members are written and read first in each message, and each
/// message's own fields follow in a fixed order.
/// </summary>
public class GSFCreatePrivateVillageSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID villageTemplateID;
        public bool isOpen;
        public GSFRequest (GSFOID villageTemplateID, bool isOpen) : base ()
        {
            this.villageTemplateID = villageTemplateID;
            this.isOpen = isOpen;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (villageTemplateID);
            output.Write (isOpen);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            villageTemplateID = (GSFOID)input.ReadObject (typeof (GSFOID));
            // Read with ReadBool right after the template ID, mirroring SerializeMembers, where
            // the ID is written before the bool.
            isOpen = input.ReadBool ();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFOID villageID;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (villageID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            villageID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }
    public GSFCreatePrivateVillageSvc() {
    }
}
