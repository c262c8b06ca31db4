/*
 * Sends one message to a single player and receives a GSFPlayerEmailMessage. The request carries a
 * recipient ID, a nullable int action, subject and body strings, an attachment inventory ID and a
 * canned message ID. All six are written after the base fields and read back in the same order.
 */
using System;
using System.Data.Common;

public class GSFSendEmailAttachmentSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID toPlayerID;
		/// <summary>
		/// This field is nullable, so an action can be left without a value. Unlike the plain int
		/// fields elsewhere, it is read with ReadObject and a cast rather than ReadInt.
		/// </summary>
		public Nullable<int> action;
		public string subject;
		public string message;
		public GSFOID attachmentInventoryID;
		public GSFOID cannedMessageID;

		public GSFRequest(GSFOID toPlayerID, Nullable<int> action, string subject, string message, GSFOID attachmentInventoryID, GSFOID cannedMessageID)
		{
			this.toPlayerID = toPlayerID;
			this.action = action;
			this.subject = subject;
			this.message = message;
			this.attachmentInventoryID = attachmentInventoryID;
			this.cannedMessageID = cannedMessageID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(toPlayerID);
			output.Write(action);
			output.Write(subject);
			output.Write(message);
			output.Write(attachmentInventoryID);
			output.Write(cannedMessageID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// The three GSFOID reads here must follow the same positions as in SerializeMembers,
			// or the recipient, attachment and canned message IDs would be swapped.
			toPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			action = (Nullable<int>)input.ReadObject(typeof(Nullable<int>));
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
