/// <summary>
/// Pairs an inventory identifier with an integer price and serializes them in that order after the
/// base members; because price is a plain int, it always has a value.
/// </summary>
public class GSFUserStoreBasketItem : GSFTransportObject {
	public GSFOID inventoryID;
	public int price;

	public GSFUserStoreBasketItem(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.inventoryID);
		output.Write(this.price);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.price = input.ReadInt();
	}
}
