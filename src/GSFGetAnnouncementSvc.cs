/// <summary>
/// Holds the request and reply for a single announcement. The request sends one announcement GSFOID
/// and the reply returns one GSFAnnouncement object, each written after the base members and read
/// back in the same order.
/// </summary>
public class GSFGetAnnouncementSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID announcementID;

        public GSFRequest(GSFOID announcementID)
        {
            this.announcementID = announcementID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(announcementID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The ID is read as a GSFOID after the base members.
            announcementID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFAnnouncement announcement;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(announcement);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Reads a single object rather than a list, requesting the GSFAnnouncement type and
            // casting the result.
            announcement = (GSFAnnouncement)input.ReadObject(typeof(GSFAnnouncement));
        }
    }
}
