/// <summary>
/// Searches user store items by item identifier, page, price range and category list, with a
/// fast-search flag, and returns one page of results with paging counts. The request writes seven
/// fields after its base fields and the response four, each read back in the same order.
/// </summary>
public class GSFSearchUserStoreItemsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID itemID;
		public int page;
		public int pageSize;
		/// <summary>
		/// priceMin and priceMax bound the price range and are sent as two separate ints, min
		/// first.
		/// </summary>
		public int priceMin;
		public int priceMax;
		public System.Collections.Generic.List<GSFOID> categoryIDs;
		public bool fastSearch;

		public GSFRequest(GSFOID itemID, int page, int pageSize, int priceMin, int priceMax, System.Collections.Generic.List<GSFOID> categoryIDs, bool fastSearch)
		{
			this.itemID = itemID;
			this.page = page;
			this.pageSize = pageSize;
			this.priceMin = priceMin;
			this.priceMax = priceMax;
			this.categoryIDs = categoryIDs;
			this.fastSearch = fastSearch;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(itemID);
			output.Write(page);
			output.Write(pageSize);
			output.Write(priceMin);
			output.Write(priceMax);
			output.Write(categoryIDs);
			output.Write(fastSearch);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			itemID = (GSFOID)input.ReadObject(typeof(GSFOID));
			page = input.ReadInt();
			// Four ints are read in a row; with page 1 and pageSize 20 sent, swapping the first
			// two reads would yield page 20 of size 1.
			pageSize = input.ReadInt();
			priceMin = input.ReadInt();
			priceMax = input.ReadInt();
			categoryIDs = input.ReadObjectList<GSFOID>();
			fastSearch = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFUserStoreItem> results;
		/// <summary>
		/// The response's own page field, read after the results list and independent of the
		/// request's page.
		/// </summary>
		public int page;
		public int pageCount;
		public int totalCount;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(results);
			output.Write(page);
			output.Write(pageCount);
			output.Write(totalCount);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			results = input.ReadObjectList<GSFUserStoreItem>();
			page = input.ReadInt();
			pageCount = input.ReadInt();
			totalCount = input.ReadInt();
		}
	}
}
