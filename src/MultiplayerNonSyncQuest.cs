
/*
 * Quest base adding NPC, item and grid textures, and reporting the Mobquest type.
 */
using UnityEngine;

public class MultiplayerNonSyncQuest : QuestBase
{
	public override QuestType			questType	{ get { return QuestType.Mobquest; } }


	public Texture2D							npcTexture;
	public Texture2D							itemTexture;
	public Texture2D							gridTexture;
}
