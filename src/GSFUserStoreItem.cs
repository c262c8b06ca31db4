/*
 * Serializes a store item: container, player and inventory identifiers, the full GSFItem, an
 * optional price, the store theme and a shard number. storeTheme is a GSFStoreTheme, so writing it
 * also writes all of its rule container and asset container data.
 */
using System;

public class GSFUserStoreItem : GSFTransportObject {
	public GSFOID playerContainerID;
	public GSFOID playerID;
	public GSFOID inventoryID;
	public GSFItem item;
	public Nullable<int> price;
	public GSFStoreTheme storeTheme;
	public int shard;

	public GSFUserStoreItem(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.playerContainerID);
		output.Write(this.playerID);
		output.Write(this.inventoryID);
		output.Write(this.item);
		output.Write(this.price);
		output.Write(this.storeTheme);
		output.Write(this.shard);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.playerContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.item = (GSFItem)input.ReadObject(typeof(GSFItem));
		// price is a nullable int here, unlike the plain int in GSFUserStoreBasketItem.
		this.price = (Nullable<int>)input.ReadObject(typeof(Nullable<int>));
		this.storeTheme = (GSFStoreTheme)input.ReadObject(typeof(GSFStoreTheme));
		this.shard = input.ReadInt();
	}
}
