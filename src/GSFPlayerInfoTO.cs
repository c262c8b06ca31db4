/*
 * Gathers a player's account state for transport: playerName and worldName, tier and eula ids,
 * verification, chat and findability flags with their dates, a subscription expiry, a qa flag, and
 * the player's settings list. It extends GSFTransportObject but serializes the same way as the
 * other records: base members, then eighteen fields in a fixed order that DeserializeMembers
 * mirrors exactly. Several bool and nullable date fields sit side by side, so swapping two of the
 * same type would still read without error but put values into the wrong fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
public class GSFPlayerInfoTO : GSFTransportObject
{
    public GSFOID tierID;
    public string playerName;
    public string worldName;
    public GSFCrispDataTO crispDataTO;
    public bool verified;
    public Nullable<DateTime> verificationExpiry;
    public Nullable<DateTime> callarelBlockExpiry;
    public GSFOID eulaID;
    /// <summary>
    /// eulaID and currentEulaID are two ids of the same type written back to back, so only their
    /// relative order tells them apart on the stream.
    /// </summary>
    public GSFOID currentEulaID;
    public bool u13;
    public bool chatBlockedParent;
    public bool chatAllowed;
    public Nullable<DateTime> chatBlockedExpiry;
    public bool findable;
    public Nullable<DateTime> findableDate;
    public Nullable<DateTime> userSubscriptionExpiryDate;
    public bool qa;
    /// <summary>
    /// Each entry is a GSFPlayerSetting, and this list is the last item read for this object,
    /// through ReadObjectList&lt;GSFPlayerSetting&gt;.
    /// </summary>
    public List<GSFPlayerSetting> playerSettings;

    public GSFPlayerInfoTO()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.tierID);
        output.Write(this.playerName);
        output.Write(this.worldName);
        output.Write(this.crispDataTO);
        output.Write(this.verified);
        output.Write(this.verificationExpiry);
        output.Write(this.callarelBlockExpiry);
        output.Write(this.eulaID);
        output.Write(this.currentEulaID);
        output.Write(this.u13);
        output.Write(this.chatBlockedParent);
        output.Write(this.chatAllowed);
        output.Write(this.chatBlockedExpiry);
        output.Write(this.findable);
        output.Write(this.findableDate);
        output.Write(this.userSubscriptionExpiryDate);
        output.Write(this.qa);
        output.Write(this.playerSettings);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.tierID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.playerName = input.ReadString();
        this.worldName = input.ReadString();
        // crispDataTO is a nested object, read by asking ReadObject for GSFCrispDataTO and casting
        // the result.
        this.crispDataTO = ((GSFCrispDataTO)input.ReadObject(typeof(GSFCrispDataTO)));
        this.verified = input.ReadBool();
        this.verificationExpiry = input.ReadUtcDate();
        this.callarelBlockExpiry = input.ReadUtcDate();
        this.eulaID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.currentEulaID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.u13 = input.ReadBool();
        this.chatBlockedParent = input.ReadBool();
        this.chatAllowed = input.ReadBool();
        this.chatBlockedExpiry = input.ReadUtcDate();
        this.findable = input.ReadBool();
        this.findableDate = input.ReadUtcDate();
        this.userSubscriptionExpiryDate = input.ReadUtcDate();
        this.qa = input.ReadBool();
        this.playerSettings = input.ReadObjectList<GSFPlayerSetting>();
    }
}
