/*
 * Builds a verification task from a fixed list of eighteen steps, passing the finish callback to
 * the VerifyTask base and handing each step the player, avatar or container id it needs.
 */
using UnityEngine;

internal class LoadAssetMapsTask: VerifyTask {
	public LoadAssetMapsTask(
		FinishCallback finishCallback,
		GSFOID playerId,
		GSFOID avatarId,
		GSFOID containerId,
		GSFSession.CallResponseHandler callbackSiteFrame,
		GSFSession.CallResponseHandler callbackSiteZones,
		GSFSession.CallResponseHandler callbackInitLocation,
		GSFSession.CallResponseHandler callbackInventoryObjects,
		GSFSession.CallResponseHandler callbackPlayerNPC,
		GSFSession.CallResponseHandler callbackQuestsIDs,
		GSFSession.CallResponseHandler callbackMazePieces,
		GSFSession.CallResponseHandler callbackAvatars,
		GSFSession.CallResponseHandler callbackBuildings
		) : base( finishCallback ) {
			// Steps are added in this order; only the site frame, zones, location, inventory, NPC,
			// quest, maze, avatar and building steps get a response handler from the caller.
			AddStep(new TaskStepCMSNotifications());
			AddStep(new TaskStepNotificationByPlayerId());
			AddStep(new TaskStepStatsType());
			AddStep(new TaskStepCrispActions());
			AddStep(new TaskStepTires());
			AddStep(new TaskStepSiteFrame(callbackSiteFrame));
			AddStep(new TaskStepCurrencies());
			AddStep(new TaskStepItemCategories());
			AddStep(new TaskStepAvatarItems(playerId, avatarId));
			AddStep(new TaskStepZones(callbackSiteZones));
			AddStep(new TaskStepInitLocation(playerId, callbackInitLocation));
			AddStep(new TaskStepBuildObjects());
			AddStep(new TaskStepInventoryObjects(containerId, callbackInventoryObjects));
			// The second argument is passed as null.
			AddStep(new TaskStepPlayerNPC(playerId, null, callbackPlayerNPC));
			AddStep(new TaskStepQuestsIDs(callbackQuestsIDs));
			AddStep(new TaskStepMazePieces(callbackMazePieces));
			AddStep(new TaskStepAvatars(callbackAvatars));
			AddStep(new TaskStepBuildings(callbackBuildings));
		}
}
