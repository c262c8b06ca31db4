/*
 * Sends chat text with a type ID, a recipient ID and a chat group ID. It receives a GSFCrispDataTO
 * object, a filtered copy of the text, a list of category strings, an integer offence group and
 * the recipient ID. Request and response each write their fields after the base members and read
 * them in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

/// <summary>
/// GSFClient Service for sending a chat message to the player or chat group.
/// </summary>
public class GSFSendMessageSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string message;
		public GSFOID typeId;
		public GSFOID recipientId;
		public GSFOID playerChatGroupId;

		public GSFRequest(string message, GSFOID typeId, GSFOID recipientId, GSFOID playerChatGroupId)
		{
			this.message = message;
			this.typeId = typeId;
			this.recipientId = recipientId;
			this.playerChatGroupId = playerChatGroupId;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(message);
			output.Write(typeId);
			output.Write(recipientId);
			output.Write(playerChatGroupId);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			message = input.ReadString();
			typeId = (GSFOID)input.ReadObject(typeof(GSFOID));
			recipientId = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerChatGroupId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFCrispDataTO crispDataTO;
		/// <summary>
		/// This filtered text is a separate field from the request's message, so the two strings
		/// travel independently.
		/// </summary>
		public string filteredMessage;
		public List<string> categories;
		/// <summary>
		/// The offence group is a plain int read with ReadInt, with no mapping to named groups
		/// here.
		/// </summary>
		public int offenceGroup;
		public GSFOID recipientId;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(crispDataTO);
			output.Write(filteredMessage);
			output.Write(categories);
			output.Write(offenceGroup);
			output.Write(recipientId);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			crispDataTO = (GSFCrispDataTO)input.ReadObject(typeof(GSFCrispDataTO));
			filteredMessage = input.ReadString();
			// The categories are read as an object list of strings, matching the whole-list write
			// in SerializeMembers.
			categories = input.ReadObjectList<string>();
			offenceGroup = input.ReadInt();
			recipientId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}
