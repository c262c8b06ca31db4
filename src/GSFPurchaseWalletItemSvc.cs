/*
 * Describes a wallet purchase exchange: the request carries an action code, a wallet string,
 * several string identifiers, a store ID, a store item and receipt and token strings, and the
 * response returns an order ID string and a list of award elements. The outer class's int and
 * string constants sit beside these messages. The request fields are plain int and string, though,
 * so nothing in this code limits them to those values. Both messages serialize their base members
 * first and then their own fields, and deserialize in the identical order.
 */
using System.Collections.Generic;

#pragma warning disable 108, 114

public class GSFPurchaseWalletItemSvc : GSFClientService
{
	/// <summary>
	/// These are two action codes, 0 and 1, for use in the int action field when it is set from
	/// these constants.
	/// </summary>
	public const int ACTION_INIT_TXN = 0;
	public const int ACTION_COMPLETE_TXN = 1;
	public const string STEAM_WALLET = "steam";
	public const string FACEBOOK_WALLET = "facebook";
	public const string PAYPAL_WALLET = "paypal";
	public const string GOOGLE_WALLET = "google";
	public const string APPLE_WALLET = "apple";
	public const string PRIVAZA_FCSS_CODE = "fcsscode";

	public GSFPurchaseWalletItemSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public int action;
	public string wallet;
	public string wallet_owner_id;
	public string app_id;
	public string order_id;
	public GSFOID storeID;
	public GSFStoreItem item;
	public string userReceipt;
	public string userToken;

	/// <summary>
	/// This is the request's only constructor, so callers must pass all nine values;
	/// DeserializeMembers overwrites each of them when reading.
	/// </summary>
	public GSFRequest
		(int action, string wallet, string wallet_owner_id, string app_id, string order_id,
		GSFOID storeID, GSFStoreItem item, string userReceipt, string userToken)
	{
		this.action = action;
		this.wallet = wallet;
		this.wallet_owner_id = wallet_owner_id;
		this.app_id = app_id;
		this.order_id = order_id;
		this.storeID = storeID;
		this.item = item;
		this.userReceipt = userReceipt;
		this.userToken = userToken;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(action);
		output.Write(wallet);
		output.Write(wallet_owner_id);
		output.Write(app_id);
		output.Write(order_id);
		output.Write(storeID);
		output.Write(item);
		output.Write(userReceipt);
		output.Write(userToken);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		action = input.ReadInt();
		wallet = input.ReadString();
		wallet_owner_id = input.ReadString();
		app_id = input.ReadString();
		order_id = input.ReadString();
		storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		item = (GSFStoreItem)input.ReadObject(typeof(GSFStoreItem));
		userReceipt = input.ReadString();
		userToken = input.ReadString();
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	public string order_id;
	/// <summary>
	/// Each element is read back with ReadObjectList of GSFQuestAwardElement, so it follows that
	/// class's own member order.
	/// </summary>
	public List<GSFQuestAwardElement> awardSet;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(order_id);
		output.Write(awardSet);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		order_id = input.ReadString();
		awardSet = input.ReadObjectList<GSFQuestAwardElement>();
	}
}
#endregion
}
