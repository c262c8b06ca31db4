/*
 * Fetches a player's plays of a maze. The request sends the player and maze identifiers, and the
 * response returns a list of play records. Both classes serialize base members before their own
 * fields and deserialize in that order.
 */
using System.Collections.Generic;

public class GSFGetPlayerMazePlaySvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerID;
        public GSFOID mazeID;

        public GSFRequest(GSFOID playerID, GSFOID mazeID) {
            this.playerID = playerID;
            this.mazeID = mazeID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // The player is written before the maze. Both are GSFOID, so DeserializeMembers must
            // read them in the same order or the two would silently trade fields.
            output.Write(this.playerID);
            output.Write(this.mazeID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerID = (GSFOID) input.ReadObject(typeof(GSFOID));
            this.mazeID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerMazePlay> playList;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playList);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // ReadObjectList yields a typed list of GSFPlayerMazePlay.
            this.playList = input.ReadObjectList<GSFPlayerMazePlay>();
        }
    }
    #endregion
}
