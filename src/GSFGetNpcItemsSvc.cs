/*
 * Sends one npcID (GSFOID) and receives one GSFNPC followed by a List<GSFNpcItem>. Although the
 * outer class derives from GSFClientService, both inner classes derive from
 * GSFUserService.GSFRequest and GSFUserService.GSFResponse, so their base fields are those of
 * GSFUserService. Each class writes its own values after the base fields and reads them back in
 * the same order.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// GSFGetNpcItemsSvc is used by Client to send a service request to the server
/// </summary>
public class GSFGetNpcItemsSvc : GSFClientService
{
    public GSFGetNpcItemsSvc()
        : base()
    {
    }

    #region Inner Classes
    /// <summary>
    /// GSFGetNpcItemsSvc.GSFRequest
    /// </summary>
    public class GSFRequest : GSFUserService.GSFRequest
    {
        public GSFOID npcID;

		#region Constructor Methods

        public GSFRequest(GSFOID npcID)
            : base() 
        {
            // Stores the id as given, with no null check.
            this.npcID = npcID;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) 
        {
			base.SerializeMembers(protocol, output);
            output.Write(npcID);
		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) 
        {
			base.DeserializeMembers(protocol, input);
            // The base read must precede this one, matching SerializeMembers; a null result stays
            // null through the cast.
            npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

    /// <summary>
    /// GSFGetNpcItemsSvc.GSFResponse
    /// </summary>
	public class GSFResponse : GSFUserService.GSFResponse
    {
        /// <summary>
        /// npc is written before npcItems, and DeserializeMembers reads them in that order.
        /// </summary>
        public GSFNPC npc;
        public List<GSFNpcItem> npcItems;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output)
        {
			base.SerializeMembers(protocol, output);
            output.Write(npc);
            output.Write(npcItems);
		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input)
        {
			base.DeserializeMembers(protocol, input);
            // A single object first, read with ReadObject and cast to GSFNPC, then the list with
            // ReadObjectList; swapping these reads would take the list's bytes as the NPC.
            npc = (GSFNPC)input.ReadObject(typeof(GSFNPC));
            npcItems = input.ReadObjectList<GSFNpcItem>();
		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNpcItemsSvc
