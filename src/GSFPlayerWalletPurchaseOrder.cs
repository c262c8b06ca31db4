/*
 * Records one purchase made through an outside wallet: owner, player and item ids, an app id, a
 * wallet name, the wallet's transaction id, two status strings, an amount with its currency, and a
 * creation date. After the base members, the eleven fields are written and read in one fixed
 * order.
 */
using System;
public class GSFPlayerWalletPurchaseOrder : MelsaVoObject
{
    /// <summary>
    /// status is a string field, so its values travel as text, and neither method checks them
    /// against these constants.
    /// </summary>
    public const string STATUS_INIT = "Init";
    public const string STATUS_CREATED = "Created";
    public const string STATUS_APPROVED = "Approved";
    public const string STATUS_SUCCEEDED = "Succeeded";
    public const string STATUS_FAILED = "Failed";
    public const string STATUS_REFUNDED = "Refunded";
    public const string STATUS_CHARGED_BACK = "Chargedback";
    public const string STATUS_IN_DISPUTE = "InDispute";
    public const string STATUS_FULFILLED = "Fulfilled";
    public const string CURRENCY_USD = "USD";
    public string walletOwnerId;
    public GSFOID playerID;
    public string appId;
    public string walletName;
    public string walletTransactionId;
    public GSFOID itemID;
    public string walletStatus;
    public string status;
    /// <summary>
    /// amount is a long, written with the long overload and read with ReadLong, so both sides must
    /// keep that type.
    /// </summary>
    public long amount;
    public string currency;
    public Nullable<DateTime> createDate;

    public GSFPlayerWalletPurchaseOrder()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.walletOwnerId);
        output.Write(this.playerID);
        output.Write(this.appId);
        output.Write(this.walletName);
        output.Write(this.walletTransactionId);
        output.Write(this.itemID);
        output.Write(this.walletStatus);
        output.Write(this.status);
        output.Write(this.amount);
        output.Write(this.currency);
        output.Write(this.createDate);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.walletOwnerId = input.ReadString();
        // Ids are read via ReadObject with typeof(GSFOID) and cast, which throws
        // InvalidCastException if another object type appears at that spot.
        this.playerID = (GSFOID)((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.appId = input.ReadString();
        this.walletName = input.ReadString();
        this.walletTransactionId = input.ReadString();
        this.itemID = (GSFOID)((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.walletStatus = input.ReadString();
        this.status = input.ReadString();
        this.amount = input.ReadLong();
        this.currency = input.ReadString();
        this.createDate = input.ReadUtcDate();
    }
}
