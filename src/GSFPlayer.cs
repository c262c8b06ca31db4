/*
 * Holds a player's profile data for transfer: dates, the active avatar, theme, race mode, tutorial
 * state, play time and identifiers for the player's yard building, village plots, store, maze and
 * village. SerializeMembers and DeserializeMembers move fifteen fields in one fixed order after
 * the base members, so the two lists must stay in step. SerializeFrom is a separate path that
 * fills the active avatar from a TreeNode. The player name and expiry date live on the object but
 * are not part of the serialized field list.
 */
using System;

public class GSFPlayer : MelsaVoObject
{
    /// <summary>
    /// Nullable so an absent date can be held; read back through ReadUtcDate.
    /// </summary>
    public DateTime? createDate;
    public GSFPlayerAvatar activePlayerAvatar;
    public GSFOID homeThemeId;
    public GSFRaceMode currentRaceMode;
    public string workshopOptions;
    public bool isTutorialCompleted;
    public GSFOID yardBuildingID;
    public DateTime? lastLogin;
    /// <summary>
    /// Nullable long read through ReadObject with typeof(long?), unlike the plain bool and string
    /// fields, which use dedicated read calls.
    /// </summary>
    public long? playTime;
    public bool isQA;
    public GSFOID homeVillagePlotID;
    public GSFOID storeVillagePlotID;
    public GSFOID playerStoreID;
    public GSFOID playerMazeID;
    public GSFOID villageID;
    /// <summary>
    /// Plain wrapper over mPlayerName with no checks or conversion.
    /// </summary>
    public string playerName
    {
        get { return mPlayerName; }
        set { mPlayerName = value; }
    }

    /// <summary>
    /// Fifteen fields follow the base members in this exact order; DeserializeMembers reads the
    /// same sequence, so inserting or reordering a write here shifts every later field.
    /// </summary>
    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (createDate);
        output.Write (activePlayerAvatar);
        output.Write (homeThemeId);
        output.Write (currentRaceMode);
        output.Write (workshopOptions);
        output.Write (isTutorialCompleted);
        output.Write (yardBuildingID);
        output.Write (lastLogin);
        output.Write (playTime);
        output.Write (isQA);
        output.Write (homeVillagePlotID);
        output.Write (storeVillagePlotID);
        output.Write (playerStoreID);
        output.Write (playerMazeID);
        output.Write (villageID);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        createDate = input.ReadUtcDate ();
        activePlayerAvatar = (GSFPlayerAvatar)input.ReadObject (typeof(GSFPlayerAvatar));
        homeThemeId = (GSFOID)input.ReadObject (typeof(GSFOID));
        currentRaceMode = (GSFRaceMode)input.ReadObject (typeof(GSFRaceMode));
        workshopOptions = input.ReadString ();
        isTutorialCompleted = input.ReadBool ();
        yardBuildingID = (GSFOID)input.ReadObject (typeof(GSFOID));
        lastLogin = input.ReadUtcDate ();
        playTime = (long?)input.ReadObject (typeof(long?));
        isQA = input.ReadBool ();
        homeVillagePlotID = (GSFOID)input.ReadObject (typeof(GSFOID));
        storeVillagePlotID = (GSFOID)input.ReadObject (typeof(GSFOID));
        playerStoreID = (GSFOID)input.ReadObject (typeof(GSFOID));
        playerMazeID = (GSFOID)input.ReadObject (typeof(GSFOID));
        villageID = (GSFOID)input.ReadObject (typeof(GSFOID));
    }
    /// <summary>
    /// Backing field for playerName; SerializeMembers does not write it, so it does not travel with
    /// the other members.
    /// </summary>
    private string mPlayerName;
    /// <summary>
    /// Also absent from SerializeMembers and DeserializeMembers, so it keeps whatever value was set
    /// locally.
    /// </summary>
    public DateTime? PlayerExpiryDate;
    public GSFPlayer ()
    {
    }
    /// <summary>
    /// Scans direct children only; each child tagged PlayerAvatar replaces activePlayerAvatar with
    /// a fresh object filled from that child. With two such children the second one wins; with
    /// none, the current avatar is left as it was.
    /// </summary>
    public void SerializeFrom (TreeNode root)
    {
        foreach (TreeNode childNode in root.children) {
            if (childNode.TagIs ("PlayerAvatar")) {
                activePlayerAvatar = new GSFPlayerAvatar ();
                activePlayerAvatar.SerializeFrom (childNode);
            }
        }
    }
}
