/*
 * Carries a player's account record: identifiers for player, tier, locale, EULA and location,
 * shard number, profile strings, and many flags paired with dates for chat, login, expiry,
 * verification, lock and findability states. After the base members, SerializeMembers writes
 * thirty-six fields in a fixed order and DeserializeMembers reads the same thirty-six back in that
 * order. Each field is written and read on its own, so the wire layout is purely positional and
 * both methods must be edited together.
 */
using System;

public class GSFPlayerAccount : MelsaVoObject
{
    public GSFOID playerID;
    public GSFOID tierID;
    /// <summary>
    /// Plain int, read with ReadInt rather than ReadObject, so it cannot be null.
    /// </summary>
    public int shardNum;
    public DateTime? createTS;
    public GSFOID langLocaleID;
    public string name;
    public DateTime? birthday;
    public string gasUserId;
    public string worldname;
    /// <summary>
    /// Flags and their companion dates, such as chatAllowed and chatBlockExpiry or loginAllowed and
    /// loginAllowedDate, are separate fields; nothing here keeps a flag consistent with its date.
    /// </summary>
    public bool chatAllowed;
    public DateTime? chatBlockExpiry;
    public bool expired;
    public DateTime? expiryDate;
    public bool u13;
    public string contactEmail;
    public DateTime? loginAllowedDate;
    public bool loginAllowed;
    public bool verified;
    /// <summary>
    /// The crisp fields form a group of identifier, message, expiry date and confirmation flag,
    /// serialized next to each other in this order.
    /// </summary>
    public GSFOID crispActionID;
    public string crispMessage;
    public DateTime? crispExpiryDate;
    public bool crispConfirmed;
    public DateTime? lockedDate;
    public DateTime? verificationExpiry;
    public bool chatBlockedParent;
    /// <summary>
    /// Nullable like the other date fields and read with ReadUtcDate.
    /// </summary>
    public DateTime? callarelBlockExpiry;
    public GSFOID eulaID;
    public string facebookUserID;
    public bool findable;
    public DateTime? findableDate;
    public string gender;
    public GSFOID locationID;
    public GSFOID prevTierID;
    public bool qa;
    public string referredbyurl;
    public GSFOID referredByPlayerID;

    /// <summary>
    /// Order here is the wire layout: for example shardNum is the third field, so a new field
    /// placed before it would make the reader take the new value's bytes as the shard number.
    /// </summary>
    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (playerID);
        output.Write (tierID);
        output.Write (shardNum);
        output.Write (createTS);
        output.Write (langLocaleID);
        output.Write (name);
        output.Write (birthday);
        output.Write (gasUserId);
        output.Write (worldname);
        output.Write (chatAllowed);
        output.Write (chatBlockExpiry);
        output.Write (expired);
        output.Write (expiryDate);
        output.Write (u13);
        output.Write (contactEmail);
        output.Write (loginAllowedDate);
        output.Write (loginAllowed);
        output.Write (verified);
        output.Write (crispActionID);
        output.Write (crispMessage);
        output.Write (crispExpiryDate);
        output.Write (crispConfirmed);
        output.Write (lockedDate);
        output.Write (verificationExpiry);
        output.Write (chatBlockedParent);
        output.Write (callarelBlockExpiry);
        output.Write (eulaID);
        output.Write (facebookUserID);
        output.Write (findable);
        output.Write (findableDate);
        output.Write (gender);
        output.Write (locationID);
        output.Write (prevTierID);
        output.Write (qa);
        output.Write (referredbyurl);
        output.Write (referredByPlayerID);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        // Reads every field in exactly the order SerializeMembers writes it, using ReadObject for
        // GSFOID values, ReadUtcDate for dates, ReadInt, ReadBool and ReadString for the rest.
        base.DeserializeMembers (protocol, input);
        playerID = (GSFOID)input.ReadObject (typeof(GSFOID));
        tierID = (GSFOID)input.ReadObject (typeof(GSFOID));
        shardNum = input.ReadInt ();
        createTS = input.ReadUtcDate ();
        langLocaleID = (GSFOID)input.ReadObject (typeof(GSFOID));
        name = input.ReadString ();
        birthday = input.ReadUtcDate ();
        gasUserId = input.ReadString ();
        worldname = input.ReadString ();
        chatAllowed = input.ReadBool ();
        chatBlockExpiry = input.ReadUtcDate ();
        expired = input.ReadBool ();
        expiryDate = input.ReadUtcDate ();
        u13 = input.ReadBool ();
        contactEmail = input.ReadString ();
        loginAllowedDate = input.ReadUtcDate ();
        loginAllowed = input.ReadBool ();
        verified = input.ReadBool ();
        crispActionID = (GSFOID)input.ReadObject (typeof(GSFOID));
        crispMessage = input.ReadString ();
        crispExpiryDate = input.ReadUtcDate ();
        crispConfirmed = input.ReadBool ();
        lockedDate = input.ReadUtcDate ();
        verificationExpiry = input.ReadUtcDate ();
        chatBlockedParent = input.ReadBool ();
        callarelBlockExpiry = input.ReadUtcDate ();
        eulaID = (GSFOID)input.ReadObject (typeof(GSFOID));
        facebookUserID = input.ReadString ();
        findable = input.ReadBool ();
        findableDate = input.ReadUtcDate ();
        gender = input.ReadString ();
        locationID = (GSFOID)input.ReadObject (typeof(GSFOID));
        prevTierID = (GSFOID)input.ReadObject (typeof(GSFOID));
        qa = input.ReadBool ();
        referredbyurl = input.ReadString ();
        // Last field of the record, matching the final write in SerializeMembers.
        referredByPlayerID = (GSFOID)input.ReadObject (typeof(GSFOID));
    }
}
