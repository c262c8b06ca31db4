/*
 * Request and response messages for a call that sends a purchase receipt, market and user token,
 * and gets back validity and redemption flags plus a list of award elements.
 */
using UnityEngine;
using System.Collections.Generic;


public class GSFValidateAndRedeemMobileProductPurchaseSvc : GSFClientService 
{

	public class GSFRequest : GSFClientService.GSFRequest 
	{
		public string receipt;
		public string market;
		public string userToken;

		public GSFRequest(string receipt, string market, string userToken)
			:
			base()
		{this.receipt = receipt;
			this.market = market;
			this.userToken = userToken;
		}

	    /// <summary>
	    /// Reads are positional, so the write order here must match DeserializeMembers exactly:
	    /// base members first, then receipt, market and userToken.
	    /// </summary>
	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(receipt);
			output.Write(market);
			output.Write(userToken);

		}

	    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			receipt = input.ReadString();
			market = input.ReadString();
			userToken = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse 
	{
		public bool valid;
		public bool redeemed;
		public List<GSFQuestAwardElement> awardSet;
	
	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(valid);
			output.Write(redeemed);
			// The list is written as a plain ICollection and read back with
			// ReadObjectList<GSFQuestAwardElement>, so both sides must agree on the element type.
			output.Write((System.Collections.ICollection)awardSet);
		}

	    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			valid = input.ReadBool();
			redeemed = input.ReadBool();
			awardSet = input.ReadObjectList<GSFQuestAwardElement>();
		}
	}
}
