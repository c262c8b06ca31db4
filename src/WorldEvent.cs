/*
 * World event quest type that reports QuestType.WorldEvent and keeps a cached list of ruled award
 * assets.
 */
using System.Collections.Generic;

public class WorldEvent : MultiplayerNonSyncQuest
{
    public override QuestType questType
    {
        get
        {
            return QuestType.WorldEvent;
        }
    }
    
    public List<RulePropertyParser.RuledAsset> cachedAssets = new List<RulePropertyParser.RuledAsset>();
}
