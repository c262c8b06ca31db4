/// <summary>
/// The start maze edit service lets a player edit a maze owned by that player.
/// </summary>
public class GSFStartMazeEditSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The maze ID.
        /// </summary>
        public GSFOID mazeID;
    
        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(GSFOID mazeID) {
            // The ID is stored as given; a null ID is written as it stands and the server decides
            // what to do with it.
            this.mazeID = mazeID;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            // The base fields go first so that the base class reads them back before this class's
            // fields.
            base.SerializeMembers(protocol, output);

            // Only the maze ID follows the base fields, so DeserializeMembers must read exactly
            // one object after the base.
            output.Write(this.mazeID);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            // Reads must follow the same order as SerializeMembers, or every later field lands in
            // the wrong member.
            base.DeserializeMembers(protocol, input);
            
            this.mazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// The response class.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// The PlayerMaze.
        /// </summary>
        public GSFPlayerMaze playerMaze;
    
        /// <summary>
        /// Constructs a new response.
        /// </summary>
        public GSFResponse() 
            : base() {
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            // Base response fields are written first, matching the read order in
            // DeserializeMembers.
            base.SerializeMembers(protocol, output);

            output.Write(this.playerMaze);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // The cast fails if the stream holds a different type at this position, which happens
            // when write and read order drift apart.
            this.playerMaze = (GSFPlayerMaze)input.ReadObject(typeof(GSFPlayerMaze));
        }
    }
}
