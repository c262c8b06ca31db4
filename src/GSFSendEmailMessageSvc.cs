/*
 * Sends a message to a list of to recipients and a list of cc recipients, along with subject,
 * body, attachment inventory ID and canned message ID, and receives a GSFPlayerEmailMessage.
 * Unlike the single-recipient request with an action field, recipients here travel as two ID lists
 * read with ReadObjectList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

public class GSFSendEmailMessageSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public List<GSFOID> toPlayerIDs;
		public List<GSFOID> ccPlayerIDs;
		public string subject;
		public string message;
		public GSFOID attachmentInventoryID;
		public GSFOID cannedMessageID;

		public GSFRequest(List<GSFOID> toPlayerIDs, List<GSFOID> ccPlayerIDs, string subject, string message, GSFOID attachmentInventoryID, GSFOID cannedMessageID)
		{
			this.toPlayerIDs = toPlayerIDs;
			this.ccPlayerIDs = ccPlayerIDs;
			this.subject = subject;
			this.message = message;
			this.attachmentInventoryID = attachmentInventoryID;
			this.cannedMessageID = cannedMessageID;
		}

		/// <summary>
		/// The write order is to list, cc list, subject, message, attachment ID, then canned
		/// message ID. Both recipient lists hold GSFOIDs, so swapping them on one side would
		/// exchange to and cc without error.
		/// </summary>
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(toPlayerIDs);
			output.Write(ccPlayerIDs);
			output.Write(subject);
			output.Write(message);
			output.Write(attachmentInventoryID);
			output.Write(cannedMessageID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			toPlayerIDs = input.ReadObjectList<GSFOID>();
			ccPlayerIDs = input.ReadObjectList<GSFOID>();
			subject = input.ReadString();
			message = input.ReadString();
			attachmentInventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
			cannedMessageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFPlayerEmailMessage message;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(message);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			message = (GSFPlayerEmailMessage)input.ReadObject(typeof(GSFPlayerEmailMessage));
		}
	}
}
