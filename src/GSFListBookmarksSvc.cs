using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Return the response from the server to the QB's ListBookmarks function.
/// </summary>
public class GSFListBookmarksSvc : GSFClientService
{
    /// <summary>
    /// The request object for the QB's ListBookmarks function.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The bookmark type is an int code, not an object ID. It is followed by paging values.
        /// </summary>
        public int bookmarkObjectType;
        public int page;
        /// <summary>
        /// The page number and page size are sent as-is, with no range check here.
        /// </summary>
        public int pageSize;

        /// <summary>
        /// Create an instance of the ListBookmarks request with unique client ID.
        /// </summary>
        public GSFRequest(int bookmarkObjectType, int page, int pageSize)
        {
            this.bookmarkObjectType = bookmarkObjectType;
            this.page = page;
            this.pageSize = pageSize;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // Three ints, in the order type, page and pageSize. DeserializeMembers reads them in
            // the same order.
            output.Write(bookmarkObjectType);
            output.Write(page);
            output.Write(pageSize);
        }

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
            bookmarkObjectType = input.ReadInt();
            page = input.ReadInt();
            pageSize = input.ReadInt();
		}
    }

    /// <summary>
    /// The response object for the QB's ListBookmarks function.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// One page of the player's bookmarks.
        /// </summary>
        public List<GSFPlayerBookmark> playerBookmarks;  

        /// Constructor
        public GSFResponse()
        {
        }

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerBookmarks);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Read as a GSFPlayerBookmark list after the base fields.
			playerBookmarks = input.ReadObjectList<GSFPlayerBookmark>();
		}
    }
}
