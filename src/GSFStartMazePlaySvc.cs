/// <summary>
/// The start maze play service lets a player play a maze.
/// </summary>
public class GSFStartMazePlaySvc : GSFClientService {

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
            // The request carries only the maze ID; the response adds no fields of its own.
            this.mazeID = mazeID;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            // Base fields first; the read side expects the same order.
            base.SerializeMembers(protocol, output);

            output.Write(this.mazeID);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // This mirrors the single write in SerializeMembers and must stay in step with it.
            this.mazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// The response class.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// Constructs a new response.
        /// </summary>
        public GSFResponse() 
            : base() {
        }
    }
}
