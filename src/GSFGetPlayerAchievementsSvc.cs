/*
 * Fetches a player's achievements. The request sends one player identifier and the response
 * returns a list of achievement records. Both classes write their inherited members first, then
 * their own field, and read in the same sequence.
 */
using System.Collections.Generic;

public class GSFGetPlayerAchievementsSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerID;

        public GSFRequest(GSFOID playerID) {
            this.playerID = playerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // Must stay in step with DeserializeMembers, which reads the identifier right after
            // the base members.
            output.Write(this.playerID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerAchievement> playerAchievements;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerAchievements);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // ReadObjectList builds a typed list of GSFPlayerAchievement from the input.
            this.playerAchievements = input.ReadObjectList<GSFPlayerAchievement>();
        }
    }
    #endregion
}
