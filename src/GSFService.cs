/*
 * Gives message numbers from GSFUserMessageTypes service-facing names, through constant aliases,
 * two enums and one static class. Each enum member is assigned a base constant, so casting a
 * member to int gives the message number itself.
 */
using UnityEngine;

/// <summary>
/// Holds the base request and response types that service classes nest and extend, and the
/// message numbers of GSFUserMessageTypes under the names callers use.
/// </summary>
public class GSFService : GSFUserMessageTypes
{
		/// <summary>
		/// These aliases are compile-time copies of base constants under different spellings; they
		/// add no new numbers.
		/// </summary>
		public const int GET_MAZE_ITEMS_SERVICE = GET_MAZE_ITEMS;
		public const int GET_MAZE_PIECES_BY_PLAYERMAZE_ID = GET_MAZE_PIECES_BY_PLAYER_MAZE_ID;
		public const int GET_PLAYER_MAZES_SERVICE = GET_PLAYER_MAZES;
		public const int HOME_MAZE_SERVICE = GET_HOME_MAZE;
		public const int PLACE_MAZE_ITEM_SERVICE = PLACE_MAZE_ITEM;
		public const int REMOVE_DETACH_MAZE_ITEM = REMOVE_AND_DETACH_MAZE_ITEM;

		/// <summary>
		/// GSFGetPlayerMissionsSvc and GSFServiceType.GSFGETPLAYERMISSIONS both equal
		/// GET_PLAYER_MISSIONS, so either form names the same message.
		/// </summary>
		public enum GSFServiceEnum
		{
			GSFAbandonQuestSvc = ABANDON_QUEST,
			GSFAcceptQuestSvc = ACCEPT_QUEST,
			GSFAcceptQuestTransactionSvc = ACCEPT_QUEST_TRANSACTION,
			GSFAddQuestItemSvc = ADD_QUEST_ITEM,
			GSFCompleteQuestSvc = COMPLETE_QUEST,
			GSFCreatePlayerMissionSvc = CREATE_PLAYER_MISSION,
			GSFCreateQuestSvc = CREATE_QUEST,
			GSFFinalizeQuestTransactionSvc = FINALIZE_QUEST_TRANSACTION,
			GSFGetAssetsByOIDsSvc = GET_ASSETS_BY_OIDS,
			GSFGetCmsMissionsSvc = GET_CMS_MISSIONS,
			GSFGetInvitedPlayerQuestSvc = GET_INVITED_PLAYER_QUEST,
			GSFGetNpcsWithQuestOfferSvc = GET_NPCS_WITH_QUEST_OFFER,
			GSFGetPlayerMissionsSvc = GET_PLAYER_MISSIONS,
			GSFGetPlayerQuestsByQuestIdsSvc = GET_PLAYER_QUESTS_BY_QUEST_IDS,
			GSFGetPlayerQuestsSvc = GET_PLAYER_QUESTS,
			GSFGetQuestAllFromParentSvc = GET_QUEST_ALL_FROM_PARENT,
			GSFGetQuestByIdSvc = GET_QUEST_BY_ID,
			GSFGetQuestFromParentSvc = GET_QUEST_FROM_PARENT,
			GSFGetQuestItemsSvc = GET_QUEST_ITEMS,
			GSFGetRuleCountSvc = GET_RULE_COUNT,
			GSFGetRuleInfoSvc = GET_RULE_INFO,
			GSFGetRuleInstanceDataSvc = GET_RULE_INSTANCE_DATA,
			GSFGetRuleInstanceInfoListSvc = GET_RULE_INSTANCE_INFO_LIST,
			GSFGetRuleInstanceInfoSvc = GET_RULE_INSTANCE_INFO,
			GSFManageSynchronizedObjectsSvc = MANAGE_SYNCHRONIZED_OBJECTS,
			GSFQuestEventInProgressSvc = QUEST_EVENT_IN_PROGRESS,
			GSFSendQuestInviteSvc = SEND_QUEST_INVITE,
			GSFStartQuestSvc = START_QUEST
		}

		public enum Services
		{
			GSFCHECKUSERNAME = CHECK_USERNAME,
			GSFGETRULEINFOLIST = GET_RULE_INFO_LIST,
			GSFREGISTERPLAYER = REGISTER_PLAYER,
			GSFUPDATEAVATARNAME = UPDATE_AVATAR_NAME
		}

		/// <summary>
		/// Gives the player-missions number as a plain int constant, which needs no cast where an
		/// int is expected.
		/// </summary>
		public static class GSFServiceType
		{
			public const int GSFGETPLAYERMISSIONS = GET_PLAYER_MISSIONS;
		}

		public class GSFRequest : GSFTransportObject
		{
		}
		
		public class GSFResponse : GSFTransportObject
		{
		}
}
