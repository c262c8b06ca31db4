/*
 * Holds the journal's friend list. Each Friend entry describes either an NPC or a player friend
 * for the cards to display, and Clear drops the list and zeroes the count.
 */
using System.Collections.Generic;

// holds the data to be used by the journal cards
public class JournalFriendsDO : JournalDO
{
    public sealed class Friend
    {
        public string name = string.Empty;

        public GSFOID oid;

        public string description = string.Empty;

        public string skill = string.Empty;

        public string friendshipDate = string.Empty;

        public GSFNPC gsfNpc;
        public GSFPlayerFriend gsfFriend;

        public bool isNPC;
        public bool isOnline;

        public GSFPlayerAvatar mainAvatar;

        public List<GSFPlayerAvatar> allAvatars;

        public int giftsGiven;
        public int giftsReceived;

        /// <summary>
        /// For an NPC, reads the level from NPCManager's relationships keyed by gsfNpc.oid; for a
        /// player, reads it from cached player details. Both fall back to 1 when no data is found,
        /// and the matching gsfNpc or gsfFriend must be set to agree with isNPC.
        /// </summary>
        public int relationshipLevel
        {
            get
            {
                if (isNPC)
                {
                    if(NPCManager.Instance.listRelationships.ContainsKey(this.gsfNpc.oid))
                    {
                        return NPCManager.Instance.listRelationships[this.gsfNpc.oid].level;
                    }
                    return 1;
                }
                else
                {
                    var playerInfo = PlayerInfoCache.Instance.GetCachedDetails(this.gsfFriend.friendPlayerId);
                    if(playerInfo != null)
                    {
                        return PlayerInfoCache.Instance.GetCachedDetails(this.gsfFriend.friendPlayerId).details.level;
                    }
                    return 1;
                }
            }
        }
        /// <summary>
        /// Points and the current level's range. JournalNPCCard shows relationshipMaxPts minus
        /// relationshipPts as the points needed for the next level.
        /// </summary>
        public int relationshipPts;

        public int relationshipMinPts;

        public int relationshipMaxPts;
    }

    public List<Friend> friendList;

    public int friendCount;

    public JournalFriendsDO()
    {
    }

    public override void Clear()
    {
        friendList = null;
        friendCount = 0;
    }
}
