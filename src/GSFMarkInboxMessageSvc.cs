/*
 * Message pair for updating one inbox message. The request sends the message id plus read and
 * deleted flags, and the response returns a single player item. In both directions, base fields
 * come first.
 */
using UnityEngine;

public class GSFMarkInboxMessageSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerMessageId;
		public bool read;
		public bool markDeleted;
		
		public GSFRequest(GSFOID playerMessageId, bool read, bool markDeleted)
		{
			this.playerMessageId = playerMessageId;
			this.read = read;
			this.markDeleted = markDeleted;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerMessageId);
			output.Write(read);
			output.Write(markDeleted);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerMessageId = (GSFOID)input.ReadObject(typeof(GSFOID));
			read = input.ReadBool();
			markDeleted = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Read through ReadObject and cast, so it holds whatever player item object the stream
		/// supplies at that position; nothing in the message itself ties it to the request's flags.
		/// </summary>
		public GSFPlayerItem attachedPlayerItem;
		
		public GSFResponse()
			: base()
		{
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(attachedPlayerItem);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			attachedPlayerItem = (GSFPlayerItem)input.ReadObject(typeof(GSFPlayerItem));
		}
	}
	
}
