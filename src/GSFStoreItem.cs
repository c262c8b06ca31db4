using System;

/// <summary>
/// A virtual good offered in a store for purchase by the player
/// </summary>
public class GSFStoreItem : GSFRuleContainer {
    /// <summary>
    /// indicates quantity is unlimited.
    /// </summary>
    public const int UNLIMITED = -1;
    /// <summary>
    /// Item was successfully purchased.
    /// </summary>
    public const int PURCHASED = 1;
    /// <summary>
    /// Item id invalid.
    /// </summary>
    public const int INVALID = 2;
    /// <summary>
    /// Item is currently being purchased and cannot be bought right now.
    /// </summary>
    public const int CHANGED = 3;
    /// <summary>
    /// Item is no longer available at this store.
    /// </summary>
    public const int NOT_AVAILABLE = 4;
    /// <summary>
    /// Item status not determined yet.
    /// </summary>
    public const int NOT_PURCHASED = 5;
    /// <summary>
    /// the store item identifier
    /// </summary>
    public GSFOID objectID;
    /// <summary>
    /// the id of the store this item is contained in
    /// </summary>
    public GSFOID storeID;
    /// <summary>
    /// the sku of the item
    /// </summary>
    public string sku;
    /// <summary>
    /// the number of items in this store 
    /// </summary>
    public long quantity;
    /// <summary>
    /// the maximum quantity of this item a player can purchase
    /// </summary>
    public long purchaseLimit;
    /// <summary>
    /// the normal price of the item
    /// </summary>
    public long price;
    /// <summary>
    /// the amount to deduct from the price if there is a sale
    /// </summary>
    public long? salePrice;
    /// <summary>
    /// the id of the currency to use for this purchase
    /// </summary>
    public GSFOID currencyID;
    /// <summary>
    /// indicates if this is a special store item for reselling used goods
    /// </summary>
    public bool isBuyBack;
    /// <summary>
    /// the date/time the store item was created
    /// </summary>
    public DateTime? createDate;
    /// <summary>
    /// the number of times the corresponding record in the database has been updated
    /// </summary>
    public int updateCount;
    /// <summary>
    /// The requestd quantity from the client.
    /// </summary>
    public long requestedQuantity;
    /// <summary>
    /// The price the client asked to pay for this item.
    /// </summary>
    public long requestedPrice;
    /// <summary>
    /// The name the client gave with the request.
    /// </summary>
    public string requestedName;
    /// <summary>
    /// the purchase status of this item for the current player.
    /// </summary>
    public int purchaseStatus;
    /// <summary>
    /// Only one of these related objects is expected per item, based on what is sold; the others
    /// may be null, and every slot is still written.
    /// </summary>
    public GSFItem item;
    public GSFStoreTheme storeTheme;
    public GSFMazePiece mazePiece;
    public GSFAvatar avatar;
    public GSFCurrency currency;
    public GSFMembershipSubscription subscription;
    /// <summary>
    /// the start date/time when this item is featured; if empty, item defaults to not featured
    /// </summary>
    public DateTime? featuredStart;
    /// <summary>
    /// the end date/time when this item is featured; if empty, item defaults to not featured
    /// </summary>
    public DateTime? featuredEnd;

    /// <summary>
    /// Constructs a new GSFStoreItem.
    /// </summary>
    public GSFStoreItem() 
        : base() {
    }

    /// <summary>
    /// Serializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="output">The output stream.</param>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        // This class has the longest field layout here; any change must be made identically in
        // both methods.
        base.SerializeMembers(protocol, output);

        output.Write(this.objectID);
        output.Write(this.storeID);
        output.Write(this.sku);
        output.Write(this.quantity);
        output.Write(this.purchaseLimit);
        output.Write(this.price);
        // The sale price is nullable so that no sale can be told apart from a zero deduction.
        output.Write(this.salePrice);
        output.Write(this.currencyID);
        output.Write(this.isBuyBack);
        output.Write(this.createDate);
        // The update count travels with the item, so the server can compare it against its stored
        // record.
        output.Write(this.updateCount);
        output.Write(this.requestedQuantity);
        output.Write(this.requestedPrice);
        output.Write(this.requestedName);
        // The purchase status holds one of the status constants above, such as PURCHASED or
        // NOT_AVAILABLE.
        output.Write(this.purchaseStatus);
        output.Write(this.item);
        output.Write(this.storeTheme);
        output.Write(this.mazePiece);
        output.Write(this.avatar);
        output.Write(this.currency);
        output.Write(this.subscription);
        output.Write(this.featuredStart);
        output.Write(this.featuredEnd);
    }

    /// <summary>
    /// Deserializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="input">The input stream.</param>
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        
        this.objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.sku = input.ReadString();
        this.quantity = input.ReadLong();
        this.purchaseLimit = input.ReadLong();
        this.price = input.ReadLong();
        // The sale price is read as a nullable object, not with ReadLong, to keep null distinct
        // from 0.
        this.salePrice = (long?)input.ReadObject(typeof(long?));
        this.currencyID = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.isBuyBack = input.ReadBool();
        this.createDate = input.ReadUtcDate();
        this.updateCount = input.ReadInt();
        this.requestedQuantity = input.ReadLong();
        this.requestedPrice = input.ReadLong();
        this.requestedName = input.ReadString();
        this.purchaseStatus = input.ReadInt();
        // Each related object is read by type at its fixed position, even when it is null.
        this.item = (GSFItem)input.ReadObject(typeof(GSFItem));
        this.storeTheme = (GSFStoreTheme)input.ReadObject(typeof(GSFStoreTheme));
        this.mazePiece = (GSFMazePiece)input.ReadObject(typeof(GSFMazePiece));
        this.avatar = (GSFAvatar)input.ReadObject(typeof(GSFAvatar));
        this.currency = (GSFCurrency)input.ReadObject(typeof(GSFCurrency));
        this.subscription = (GSFMembershipSubscription)input.ReadObject(typeof(GSFMembershipSubscription));
        // Both featured dates are read as UTC; if either is null the item counts as not featured.
        this.featuredStart = input.ReadUtcDate();
        this.featuredEnd = input.ReadUtcDate();
    }
}
