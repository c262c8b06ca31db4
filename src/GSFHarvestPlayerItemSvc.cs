using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Returns the response from the server to the HarvestPlayerItem function of the QB.
/// </summary>
public class GSFHarvestPlayerItemSvc : GSFClientService
{
    /// <summary>
    /// The request object for the HarvestPlayerItem function of the QB.
    /// </summary>  
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The inventory entry to harvest.
        /// </summary>
        public GSFOID inventoryID;
        /// <summary>
        /// The initializer is always overwritten by the constructor, so false only applies if the
        /// field is set some other way.
        /// </summary>
        public bool isQuickHarvest = false;

        /// <summary>
        /// Create an instance of the HarvestPlayerItem request with unique client ID.
        /// </summary>
        public GSFRequest(GSFOID inventoryID, bool isQuickHarvest)
        {
            this.inventoryID = inventoryID;
            this.isQuickHarvest = isQuickHarvest; 
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The ID is written before the flag. DeserializeMembers reads them in this same order.
            output.Write(inventoryID);
            output.Write(isQuickHarvest);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
            isQuickHarvest = input.ReadBool();
        }
    }

    /// <summary>
    /// The response object for the HarvestPlayerItem function of the QB.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// The response carries the harvest outcome, the item, and any quest awards, in that wire
        /// order.
        /// </summary>
        public bool isHarvested;
        public GSFPlayerItem playerItem;
        public List<GSFQuestAwardElement> questAwardElements;

        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The flag comes first. Moving it would shift the object and list reads that follow.
            output.Write(isHarvested);
            output.Write(playerItem);
            output.Write(questAwardElements);          
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            isHarvested = input.ReadBool();
            playerItem = (GSFPlayerItem)input.ReadObject(typeof(GSFPlayerItem));
            // Quest award elements that the harvest produced; the list may hold none.
            questAwardElements = input.ReadObjectList<GSFQuestAwardElement>();
        }
    }
}
