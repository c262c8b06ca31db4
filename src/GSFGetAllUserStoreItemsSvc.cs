/*
 * Holds a paged, filtered request for user store items and its reply. The request writes two OID
 * lists, two paging ints and a sort flag after its base members, and the reply writes an item list
 * followed by three ints. Each DeserializeMembers reads the same types in the same order, so a
 * field added to one method must be added at the same position in the other.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllUserStoreItemsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public List<GSFOID> categoryIDs;
        public List<GSFOID> themeIDs;
        public int page;
        public int pageSize;
        public bool sortByPrice;

        /// <summary>
        /// The lists are stored as given, with no copy.
        /// </summary>
        public GSFRequest(List<GSFOID> categoryIDs, List<GSFOID> themeIDs, int page, int pageSize, bool sortByPrice)
        {
            this.categoryIDs = categoryIDs;
            this.themeIDs = themeIDs;
            this.page = page;
            this.pageSize = pageSize;
            this.sortByPrice = sortByPrice;
        }

        /// <summary>
        /// A request built with (cats, themes, 1, 25, true) is written as the base members, cats,
        /// themes, 1, 25, true.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(categoryIDs);
            output.Write(themeIDs);
            output.Write(page);
            output.Write(pageSize);
            output.Write(sortByPrice);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The two lists share an element type, so their order here must match the write order
            // exactly.
            categoryIDs = input.ReadObjectList<GSFOID>();
            themeIDs = input.ReadObjectList<GSFOID>();
            page = input.ReadInt();
            pageSize = input.ReadInt();
            sortByPrice = input.ReadBool();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFUserStoreItem> userStoreItems;
        /// <summary>
        /// page, pageCount and totalCount are three ints written after the item list. The code
        /// applies no rule linking them to each other.
        /// </summary>
        public int page;
        public int pageCount;
        public int totalCount;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(userStoreItems);
            output.Write(page);
            output.Write(pageCount);
            output.Write(totalCount);
        }

        /// <summary>
        /// Reads the list first, then page, pageCount and totalCount, mirroring SerializeMembers.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            userStoreItems = input.ReadObjectList<GSFUserStoreItem>();
            page = input.ReadInt();
            pageCount = input.ReadInt();
            totalCount = input.ReadInt();
        }
    }
}
