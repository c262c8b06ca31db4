/*
 * Request and response pair for fetching daily award items. The request sends an int day count and
 * the boolean includeUnseenOnly, and the response returns a list of GSFPlayerAvatarAwardItem.
 * Unlike the other services here, both nested messages derive from GSFService rather than
 * GSFClientService.
 */
using System.Collections.Generic;

public class GSFGetDailyAwardsSvc : GSFClientService {
    public class GSFRequest : GSFService.GSFRequest {
        public int days;
        public bool includeUnseenOnly;

        public GSFRequest(int days, bool includeUnseenOnly) {
            this.days = days;
            this.includeUnseenOnly = includeUnseenOnly;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(days);
            output.Write(includeUnseenOnly);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // The int is read before the bool because SerializeMembers writes days before
            // includeUnseenOnly. Swapping the order on one side alone would misread both values.
            days = input.ReadInt();
            includeUnseenOnly = input.ReadBool();
        }
    }

    public class GSFResponse : GSFService.GSFResponse {
        public List<GSFPlayerAvatarAwardItem> items;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(items);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            items = input.ReadObjectList<GSFPlayerAvatarAwardItem>();
        }
    }
}
