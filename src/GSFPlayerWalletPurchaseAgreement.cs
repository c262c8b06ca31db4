/*
 * Records a recurring purchase agreement with an outside wallet. It holds the owner, player, app
 * and order ids, the item, a wallet status and a status, a billing period and frequency, start and
 * end dates, the recurring amount and currency, payment and fulfilment dates, an outstanding
 * amount, a failure count and a receipt. SerializeMembers writes the base members and then all
 * twenty-two fields in declaration order. DeserializeMembers reads them in that same order,
 * choosing each reader from the field's type.
 */
using System;
public class GSFPlayerWalletPurchaseAgreement : MelsaVoObject
{
    /// <summary>
    /// status, period and currency are plain string fields, so their values travel as text, and
    /// neither serialization method checks them against these constants.
    /// </summary>
    public const string STATUS_INIT = "Init";
    public const string STATUS_ACTIVE = "Active";
    public const string STATUS_CANCELLED = "Cancelled";
    public const string PERIOD_DAY = "Day";
    public const string PERIOD_WEEK = "Week";
    public const string PERIOD_MONTH = "Month";
    public const string PERIOD_YEAR = "Year";
    public const string CURRENCY_USD = "USD";
    public string walletOwnerId;
    public GSFOID playerID;
    public string appId;
    public GSFOID orderID;
    public string walletName;
    public string walletAgreementId;
    public GSFOID itemID;
    /// <summary>
    /// walletStatus and status are two separate strings written back to back, so only their order
    /// keeps them apart.
    /// </summary>
    public string walletStatus;
    public string status;
    public string period;
    /// <summary>
    /// frequency is a short, matched by ReadShort on the read side.
    /// </summary>
    public short frequency;
    public Nullable<DateTime> startDate;
    public Nullable<DateTime> endDate;
    /// <summary>
    /// recurringAmount and outstandingAmount are longs, written with the long Write overload and
    /// read with ReadLong, so both sides must change type together.
    /// </summary>
    public long recurringAmount;
    public string currency;
    public Nullable<DateTime> createDate;
    public Nullable<DateTime> lastPaymentDate;
    public Nullable<DateTime> nextPaymentDate;
    public Nullable<DateTime> lastFulfilledDate;
    public long outstandingAmount;
    public int failedAttempts;
    public byte[] receipt;

    public GSFPlayerWalletPurchaseAgreement()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.walletOwnerId);
        output.Write(this.playerID);
        output.Write(this.appId);
        output.Write(this.orderID);
        output.Write(this.walletName);
        output.Write(this.walletAgreementId);
        output.Write(this.itemID);
        output.Write(this.walletStatus);
        output.Write(this.status);
        output.Write(this.period);
        output.Write(this.frequency);
        output.Write(this.startDate);
        output.Write(this.endDate);
        output.Write(this.recurringAmount);
        output.Write(this.currency);
        output.Write(this.createDate);
        output.Write(this.lastPaymentDate);
        output.Write(this.nextPaymentDate);
        output.Write(this.lastFulfilledDate);
        output.Write(this.outstandingAmount);
        output.Write(this.failedAttempts);
        output.Write(this.receipt);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.walletOwnerId = input.ReadString();
        this.playerID = (GSFOID)((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.appId = input.ReadString();
        this.orderID = (GSFOID)((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.walletName = input.ReadString();
        this.walletAgreementId = input.ReadString();
        this.itemID = (GSFOID)((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.walletStatus = input.ReadString();
        this.status = input.ReadString();
        this.period = input.ReadString();
        this.frequency = input.ReadShort();
        this.startDate = input.ReadUtcDate();
        this.endDate = input.ReadUtcDate();
        this.recurringAmount = input.ReadLong();
        this.currency = input.ReadString();
        this.createDate = input.ReadUtcDate();
        this.lastPaymentDate = input.ReadUtcDate();
        this.nextPaymentDate = input.ReadUtcDate();
        this.lastFulfilledDate = input.ReadUtcDate();
        this.outstandingAmount = input.ReadLong();
        this.failedAttempts = input.ReadInt();
        // The receipt comes last as a raw byte array read with ReadByteArray.
        this.receipt = input.ReadByteArray();
    }
}
