/*
 * Sends a list of NPC ids together with a Boolean filterByPlayer flag and receives a List<GSFNPC>.
 * The inner classes derive from GSFUserService.GSFRequest and GSFUserService.GSFResponse, while
 * the outer class derives from GSFClientService. Each class writes its values after the base
 * fields and reads them back in the same order.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// GSFGetNpcsSvc is used by Client to send a service request to the server
/// </summary>
public class GSFGetNpcsSvc : GSFClientService
{
    public GSFGetNpcsSvc()
        : base() 
    {
	}

	#region Inner Classes
	/// <summary>
    /// GSFGetNpcsSvc.GSFRequest
	/// </summary>
	public class GSFRequest : GSFUserService.GSFRequest {
        public List<GSFOID> npcIDs;
        public bool filterByPlayer;

		#region Constructor Methods
        public GSFRequest(List<GSFOID> npcIDs, bool filterByPlayer)
            : base() 
        {
            // Assigns the caller's list reference without copying it, so changes the caller makes
            // to that list before serialization show up in the request.
            this.npcIDs = npcIDs;
            this.filterByPlayer = filterByPlayer;
		} // constructor
		#endregion

		#region Common Methods

		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output)
        {
			base.SerializeMembers(protocol, output);
            // The list goes before the flag; DeserializeMembers reads ReadObjectList first and
            // ReadBool second, so the two calls must stay in this order.
            output.Write(npcIDs);
            output.Write(this.filterByPlayer);
        }

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input)
        {
			base.DeserializeMembers(protocol, input);
            npcIDs = input.ReadObjectList<GSFOID>();
            // The flag is read only after the whole list has been consumed, matching the write
            // order.
            filterByPlayer = input.ReadBool();
		} // Deserialize
		#endregion // Serial
		#endregion // Common
	} // GSFRequest
    /// <summary>
    /// GSFGetNpcsSvc.GSFResponse
    /// </summary>
	public class GSFResponse : GSFUserService.GSFResponse {
		public List<GSFNPC> npcs;

		#region Common Methods
		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output)
        {
			base.SerializeMembers(protocol, output);
            output.Write(npcs);
		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input)
        {
			base.DeserializeMembers(protocol, input);
            // Mirrors output.Write(npcs) and replaces any earlier value of the field.
            npcs = input.ReadObjectList<GSFNPC>();
		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNpcsSvc
