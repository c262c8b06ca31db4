using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Returns the response from the server to the ListFindablePlayers function of the QB.
/// </summary>
public class GSFListFindablePlayersSvc : GSFClientService
{
    /// <summary>
    /// The request object for the ListFindablePlayers function of the QB.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// Paging for the findable players list, as a page number and a size.
        /// </summary>
        public int page;
        public int pageSize;

        /// <summary>
        /// Create an instance of the ListFindablePlayers request with unique client ID.
        /// </summary>
        /// <param name="page">Page of finadable players.</param>
        /// <param name="pageSize">Page size.</param>
        public GSFRequest(int page, int pageSize)
        {
            this.page = page;
            this.pageSize = pageSize;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The page is written before the page size, and the reads follow that order.
            output.Write(page);
            output.Write(pageSize);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            page = input.ReadInt();
            pageSize = input.ReadInt();
        }
    }

    /// <summary>
    /// The response object for the ListFindablePlayers function of the QB.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Player details and online statuses arrive as two separate lists.
        /// </summary>
        public List<GSFOtherPlayerDetails> players;
        /// <summary>
        /// Statuses are object IDs. They come in their own list after the players list.
        /// </summary>
        public List<GSFOID> onlineStatuses;

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(players);
            // The players list is written before the status list, so the read order must stay the
            // same.
            output.Write(onlineStatuses);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            players = input.ReadObjectList<GSFOtherPlayerDetails>();
            // Read after the players list.
            onlineStatuses = input.ReadObjectList<GSFOID>();
        }
    }
}
