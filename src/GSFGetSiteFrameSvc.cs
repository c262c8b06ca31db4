/*
 * Builds the site frame request from a type number, a language-locale pair ID, a tier ID, three
 * optional dates and a preview flag. It decodes a response holding a site frame and an asset
 * delivery URL string. Fields are written after the base members in declaration order and read
 * back in that same order.
 */
using System;

public class GSFGetSiteFrameSvc : GSFClientService
{
	/// <summary>
	/// Derives from GSFService.GSFRequest rather than GSFClientService.GSFRequest, so its base
	/// members come from that class; the response here does the same with GSFService.GSFResponse.
	/// </summary>
	public class GSFRequest : GSFService.GSFRequest
	{
		public int typeValue;
		public GSFOID langlocalePairID;
		public GSFOID tierID;
		public DateTime? birthDate;
		public DateTime? registrationDate;
		public DateTime? previewDate;
		public bool isPreviewEnabled;
		public GSFRequest(int typeValue, GSFOID langlocalePairID, GSFOID tierID, DateTime? birthDate, DateTime? registrationDate, DateTime? previewDate, bool isPreviewEnabled)
		{
			this.typeValue = typeValue;
			this.langlocalePairID = langlocalePairID;
			this.tierID = tierID;
			this.birthDate = birthDate;
			this.registrationDate = registrationDate;
			this.previewDate = previewDate;
			this.isPreviewEnabled = isPreviewEnabled;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.typeValue);
			output.Write(this.langlocalePairID);
			output.Write(this.tierID);
			output.Write(this.birthDate);
			output.Write(this.registrationDate);
			output.Write(this.previewDate);
			output.Write(this.isPreviewEnabled);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.typeValue = input.ReadInt();
			this.langlocalePairID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.tierID = (GSFOID)input.ReadObject(typeof(GSFOID));
			// Each nullable date is written by the same Write call used for the other fields and
			// read back with ReadUtcDate, in birth, registration, preview order. Changing that
			// order on one side would put dates in the wrong fields.
			this.birthDate = input.ReadUtcDate();
			this.registrationDate = input.ReadUtcDate();
			this.previewDate = input.ReadUtcDate();
			this.isPreviewEnabled = input.ReadBool();
		}
	}
	public class GSFResponse : GSFService.GSFResponse
	{
		public GSFSiteFrame siteFrame;
		public string assetDeliveryURL;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.siteFrame);
			output.Write(this.assetDeliveryURL);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.siteFrame = (GSFSiteFrame)input.ReadObject(typeof(GSFSiteFrame));
			this.assetDeliveryURL = input.ReadString();
		}
	}
}
