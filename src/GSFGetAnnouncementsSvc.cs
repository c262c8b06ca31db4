/*
 * Holds the request and reply for listing announcements. The request sends one bool after its base
 * members, and the reply returns a GSFAnnouncement list. Each class reads its fields in the same
 * order it writes them.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAnnouncementsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The flag is carried as-is; the code here attaches no meaning to it.
        /// </summary>
        public bool unMarked;

        public GSFRequest(bool unMarked)
        {
            this.unMarked = unMarked;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(unMarked);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // ReadBool must line up with the Write(bool) in SerializeMembers.
            unMarked = input.ReadBool();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFAnnouncement> announcements;

        /// <summary>
        /// announcements stays null until DeserializeMembers assigns it.
        /// </summary>
        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(announcements);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            announcements = input.ReadObjectList<GSFAnnouncement>();
        }
    }
}
