/*
 * Holds a paged request for villages and its reply. The request sends an OID list and two paging
 * ints, and the reply returns a GSFVillage list plus page, pageCount and totalCount. Each class
 * writes its base members first and reads its fields back in the same order.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllVillagesSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public List<GSFOID> oids;
        public int page;
        public int pageSize;

        /// <summary>
        /// The oids list is kept by reference, not copied.
        /// </summary>
        public GSFRequest(List<GSFOID> oids, int page, int pageSize)
        {
            this.oids = oids;
            this.page = page;
            this.pageSize = pageSize;
        }

        /// <summary>
        /// A request built with (ids, 0, 10) is written as the base members, then ids, then 0, then
        /// 10.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(oids);
            output.Write(page);
            output.Write(pageSize);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            oids = input.ReadObjectList<GSFOID>();
            page = input.ReadInt();
            pageSize = input.ReadInt();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFVillage> villageList;
        public int page;
        public int pageCount;
        public int totalCount;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(villageList);
            output.Write(page);
            output.Write(pageCount);
            output.Write(totalCount);
        }

        /// <summary>
        /// The three ints are read in the order written. The list comes first, so a wrong element
        /// type would shift every later read.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            villageList = input.ReadObjectList<GSFVillage>();
            page = input.ReadInt();
            pageCount = input.ReadInt();
            totalCount = input.ReadInt();
        }
    }
}
