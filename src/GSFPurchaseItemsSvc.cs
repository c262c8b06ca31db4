/*
 * Sends a store id and a list of store items to a client service call. It receives the outcome as
 * a response code plus nine lists of returned, purchased, processed and adoption items, build
 * objects, mazes and avatars. Each list is written through the ICollection overload and read back
 * with ReadObjectList for its element type, in declaration order. Most lists share an element type
 * with another list, so swapping two fields of one type would read without error yet fill the
 * wrong list.
 */
using System.Collections;
using System.Collections.Generic;
public class GSFPurchaseItemsSvc : GSFClientService
{
    public GSFPurchaseItemsSvc()
        : base()
    {
    }
	 public class GSFRequest : GSFClientService.GSFRequest
	 {
		 public GSFOID storeID;
		 public List<GSFStoreItem> items;
		 public GSFRequest(GSFOID storeID, List<GSFStoreItem> items)
		 {
			this.storeID = storeID;
			this.items = items;
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 output.Write(this.storeID);
			 // The cast to ICollection makes the compiler choose the Write overload that takes
			 // ICollection for this list.
			 output.Write((ICollection)this.items);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 this.storeID = (GSFOID)((GSFOID)input.ReadObject(typeof(GSFOID)));
			 this.items = input.ReadObjectList<GSFStoreItem>();
		 }
	 }
	 public new class GSFResponse : GSFClientService.GSFResponse
	 {
		 /// <summary>
		 /// purchaseResponse is a bare int read with ReadInt, and this code assigns no meaning to
		 /// its values.
		 /// </summary>
		 public int purchaseResponse;
		 public List<GSFPlayerItem> returnedPlayerItems;
		 public List<GSFPlayerItem> purchasedPlayerItems;
		 public List<GSFPlayerBuildObject> returnedPlayerBuildObjects;
		 public List<GSFPlayerBuildObject> purchasedPlayerBuildObjects;
		 public List<GSFPlayerMaze> purchasedPlayerMazes;
		 public List<GSFPlayerAvatar> purchasedPlayerAvatars;
		 public List<GSFPlayerAvatar> returnedPlayerAvatars;
		 public List<GSFStoreItem> processedStoreItems;
		 public List<GSFPlayerItem> avatarAdoptionItems;
		 public GSFResponse()
		 {
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 output.Write(this.purchaseResponse);
			 output.Write((ICollection)this.returnedPlayerItems);
			 output.Write((ICollection)this.purchasedPlayerItems);
			 output.Write((ICollection)this.returnedPlayerBuildObjects);
			 output.Write((ICollection)this.purchasedPlayerBuildObjects);
			 output.Write((ICollection)this.purchasedPlayerMazes);
			 output.Write((ICollection)this.purchasedPlayerAvatars);
			 output.Write((ICollection)this.returnedPlayerAvatars);
			 output.Write((ICollection)this.processedStoreItems);
			 output.Write((ICollection)this.avatarAdoptionItems);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 this.purchaseResponse = input.ReadInt();
			 this.returnedPlayerItems = input.ReadObjectList<GSFPlayerItem>();
			 this.purchasedPlayerItems = input.ReadObjectList<GSFPlayerItem>();
			 this.returnedPlayerBuildObjects = input.ReadObjectList<GSFPlayerBuildObject>();
			 this.purchasedPlayerBuildObjects = input.ReadObjectList<GSFPlayerBuildObject>();
			 this.purchasedPlayerMazes = input.ReadObjectList<GSFPlayerMaze>();
			 this.purchasedPlayerAvatars = input.ReadObjectList<GSFPlayerAvatar>();
			 this.returnedPlayerAvatars = input.ReadObjectList<GSFPlayerAvatar>();
			 this.processedStoreItems = input.ReadObjectList<GSFStoreItem>();
			 // avatarAdoptionItems is read last, so any new field added after it must also come
			 // after it in SerializeMembers.
			 this.avatarAdoptionItems = input.ReadObjectList<GSFPlayerItem>();
		 }
	 }
}
