/*
 * Holds one avatar of a player: the base avatar object, owning player, name, bio, secret code,
 * dates, outfit reference and number, and play time. SerializeMembers and DeserializeMembers move
 * these ten fields in a fixed matching order after the base members. SerializeFrom fills the
 * avatar from a TreeNode instead of a stream.
 */
using System;

public class GSFPlayerAvatar : MelsaVoObject
{
    public GSFAvatar avatar;
    public GSFOID playerID;
    public string name;
    public string bio;
    public string secretCode;
    public DateTime? createTS;
    public GSFOID playerAvatarOutfitId;
    /// <summary>
    /// A short on the wire, read with ReadShort.
    /// </summary>
    public short outfitNo;
    /// <summary>
    /// Nullable long read through ReadObject with typeof(long?), as in GSFPlayer.
    /// </summary>
    public long? playTime;
    public DateTime? lastPlay;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (avatar);
        output.Write (playerID);
        output.Write (name);
        output.Write (bio);
        output.Write (secretCode);
        output.Write (createTS);
        output.Write (playerAvatarOutfitId);
        output.Write (outfitNo);
        output.Write (playTime);
        output.Write (lastPlay);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        avatar = (GSFAvatar)input.ReadObject (typeof(GSFAvatar));
        playerID = (GSFOID)input.ReadObject (typeof(GSFOID));
        name = input.ReadString ();
        bio = input.ReadString ();
        secretCode = input.ReadString ();
        createTS = input.ReadUtcDate ();
        playerAvatarOutfitId = (GSFOID)input.ReadObject (typeof(GSFOID));
        outfitNo = input.ReadShort ();
        playTime = (long?)input.ReadObject (typeof(long?));
        lastPlay = input.ReadUtcDate ();
    }

    /// <summary>
    /// Looks at direct children only and, for each one tagged Avatar, replaces avatar with a new
    /// GSFAvatar filled from that node; the last matching child wins, and no match leaves avatar
    /// unchanged.
    /// </summary>
    public void SerializeFrom (TreeNode root)
    {
        foreach (TreeNode childNode in root.children) {
            if (childNode.TagIs ("Avatar")) {
                avatar = new GSFAvatar ();
                avatar.SerializeFrom (childNode);
            }
        }
    }
}
