/*
 * Plain data holder for the journal's profile page: account and avatar names, join date, badge
 * count, level and experience figures, and the avatar shown.
 */
using UnityEngine;

internal class JournalProfileDO : JournalDO
{
    public string userName = string.Empty;
    public string zingName = string.Empty;
    public string joinDate = string.Empty;
    public int badgesCount;
    public int currentLevel;
    public int experiencePts;
    public int currLevelPts;
    public int nextLevelPts;
    public GSFPlayerAvatar currentAvatar;
    
    public JournalProfileDO()
    {         
        // The avatar defaults to the player's active one when both a player and an active avatar
        // exist; otherwise it stays null.
        GSFPlayer player = ClientManager.Instance.player;
        if (null != player && null != player.activePlayerAvatar)
            currentAvatar = player.activePlayerAvatar;
    }
    
    /// <summary>
    /// Restores empty strings, zeros and a null avatar.
    /// </summary>
    public override void Clear()
    {
        userName = string.Empty;
        zingName = string.Empty;
        joinDate = string.Empty;
        badgesCount = 0;
        currentLevel = 0;
        experiencePts = 0;
        currLevelPts = 0;
        nextLevelPts = 0;
        currentAvatar = null;
    }
}
