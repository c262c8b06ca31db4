/*
 * Display data for one avatar page in the journal: the name, adoption date, last played date and
 * total play time, all as text. Convert builds it from a GSFPlayerAvatar. A nonzero session play
 * time from JournalManager marks the avatar as the one in play, which makes last played today and
 * adds the session to the stored play time. Clear empties every field.
 */
using System;
using UnityEngine;


internal class JournalPetsDO : JournalDO
{
    public System.Collections.Generic.List< AvatarAssets> avatarList;
    public GSFPlayerAvatar avatar;
    public GameObject avatarGameObject;   
    public string avatarName = string.Empty;
    public string adoptedDate = string.Empty;
    public string timePlayed = string.Empty;
    public string lastPlayed = string.Empty;
    public int avatarCount = 1;

    public JournalPetsDO()
    {
        // The new object starts with the player's active avatar when there is one; Convert then
        // replaces it.
        var pl = ClientManager.Instance.player;
        if (pl != null && pl.activePlayerAvatar != null)
            this.avatar = pl.activePlayerAvatar;
    }

    public static JournalPetsDO Convert(GSFPlayerAvatar pFrom)
    {
        JournalPetsDO doInstance = new JournalPetsDO();

        doInstance.avatar = pFrom;

        DateTime date = new DateTime(2011, 1, 1);
        DateTime prevDate = new DateTime(2011, 1, 1);

        // Time this avatar has played in the current session; zero for avatars not played this
        // session.
        TimeSpan ts = JournalManager.Instance.CurrentSessionTimeManager.GetAvatarSessionPlayingTime(pFrom.oid);
        TimeSpan nullTs = TimeSpan.FromSeconds(0);

        if (pFrom.createTS != null)
        {
            date = pFrom.createTS.Value;
            doInstance.adoptedDate = date.ToString("MMMM d, yyyy");
        }
        else
        {
            // Without a creation time, today's date is shown.
            doInstance.adoptedDate = DateTime.Now.ToString("MMMM d, yyyy");
        }

        if (pFrom.lastPlay != null)
        {
            prevDate = pFrom.lastPlay.Value;
            if (ts != nullTs) //its the current avatar, it must be set to today
            {
                doInstance.lastPlayed = System.DateTime.Now.ToString("MMMM d, yyyy");
            }
            else
            {
                doInstance.lastPlayed = prevDate.ToString("MMMM d, yyyy");
            }
        }
        else
        {          
            if (ts != nullTs)
            {
                doInstance.lastPlayed = System.DateTime.Now.ToString("MMMM d, yyyy");
            }
            else
            {
                // An avatar with neither a last play time nor session time shows Never played.
                doInstance.lastPlayed = "Never played";                
            }
        }

        doInstance.avatarName = pFrom.name;

        // Stored seconds plus any session time, shown as days, hours and minutes. For example,
        // 90061 seconds with no session gives 1 days | 1 hs | 1 min.
        if (pFrom.playTime != null)
        {
            TimeSpan playTime = TimeSpan.FromSeconds(pFrom.playTime.Value);
            if(ts != nullTs) //its the current avatar, it must be set add current ts
            {
                playTime += ts;
            }

            string played = string.Empty;
            played += playTime.Days.ToString() + " days | ";
            played += playTime.Hours.ToString() + " hs | ";
            played += playTime.Minutes.ToString() + " min";
            doInstance.timePlayed = played;
        }
        else
        {
            if (ts != nullTs) 
            {
                string played = string.Empty;
                played += ts.Days.ToString() + " days | ";
                played += ts.Hours.ToString() + " hs | ";
                played += ts.Minutes.ToString() + " min";
                doInstance.timePlayed = played;
            }
            else
            {
                doInstance.timePlayed = "0 days | 0 hs | 0 min";
            }
        }

        return doInstance;
    }

    public override void Clear()
    {
        avatarName = string.Empty;

        adoptedDate = string.Empty;

        timePlayed = string.Empty;

        lastPlayed = string.Empty;

        avatar = null;

        avatarGameObject = null;

        avatarList = null;

        // Clear sets the count to 0, while a new object starts at 1.
        avatarCount = 0;
    }
}
