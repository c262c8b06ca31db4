/*
 * Describes one gift record: the gift box, player, avatar, object, sender-gift and npcID ids,
 * creation, open and expiry dates, and a status id. It carries the record over the protocol
 * stream. After the base members, the twelve fields are written and read in one fixed order, so
 * SerializeMembers and DeserializeMembers must change together.
 */
using System;
public class GSFPlayerGift : MelsaVoObject
{
    public GSFGiftBox giftBox;
    public GSFOID playerId;
    public GSFOID toPlayerId;
    public GSFOID fromPlayerAvatarId;
    public GSFOID toPlayerAvatarId;
    public GSFOID objectId;
    public Nullable<DateTime> createDate;
    public Nullable<DateTime> openDate;
    public Nullable<int> giftStatusId;
    public GSFOID senderPlayerGiftId;
    public GSFOID npcID;
    public Nullable<DateTime> expiryDate;

    public GSFPlayerGift()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.giftBox);
        output.Write(this.playerId);
        output.Write(this.toPlayerId);
        output.Write(this.fromPlayerAvatarId);
        output.Write(this.toPlayerAvatarId);
        output.Write(this.objectId);
        output.Write(this.createDate);
        output.Write(this.openDate);
        output.Write(this.giftStatusId);
        output.Write(this.senderPlayerGiftId);
        output.Write(this.npcID);
        output.Write(this.expiryDate);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.giftBox = ((GSFGiftBox)input.ReadObject(typeof(GSFGiftBox)));
        this.playerId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.toPlayerId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.fromPlayerAvatarId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.toPlayerAvatarId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.objectId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.createDate = input.ReadUtcDate();
        this.openDate = input.ReadUtcDate();
        // giftStatusId is a nullable int, so it is read through ReadObject with
        // typeof(Nullable<int>) and cast, unlike plain ints, which use ReadInt. A null object
        // unboxes to a Nullable<int> with no value rather than throwing.
        this.giftStatusId = ((Nullable<int>)input.ReadObject(typeof(Nullable<int>)));
        this.senderPlayerGiftId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.npcID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.expiryDate = input.ReadUtcDate();
    }
}
