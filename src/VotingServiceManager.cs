/*
 * Each manager is bound to one owner, instance, instance type and vote type, and sends those ids
 * with both service calls. The caller's callback travels in the call's view context and is read
 * back from viewContext[0] in the response handler. A vote response is also broadcast through
 * NotificationService, so every live manager, the sender's included, receives it and passes it on
 * only when the instance id matches its own. OnDestroy has to be called to remove the listener the
 * constructor adds.
 */
using System.Collections.Generic;

/// <summary>
/// Voting on a player's instance (a home): registers the instance for voting (CREATE_PLAYER_VOTED,
/// which answers the current totals and whether the player may vote) and casts votes
/// (VOTE_ON_PLAYER_VOTED). Every accepted vote is announced as "PlayerVoted", and each manager of
/// the same instance hands it to its notification handler.
/// </summary>
public class VotingServiceManager
{
	public delegate void VotingCallback(GSFPlayerVoted playerVoted, bool canVote);
	public delegate void VotingNotification(GSFPlayerVoted playerVoted);

	private const int CREATE_PLAYER_VOTED = 548;
	private const int VOTE_ON_PLAYER_VOTED = 549;
	private const string PLAYER_VOTED_EVENT = "PlayerVoted";

	private GSFOID mOwnerId;
	private GSFOID mInstanceId;
	private GSFOID mInstanceTypeId;
	private GSFOID mVoteTypeId;
	private VotingNotification mNotificationHandler;

	public VotingServiceManager(GSFOID ownerId, GSFOID instanceId, GSFOID instanceTypeId, GSFOID voteTypeId, VotingNotification notificationHandler)
	{
		mOwnerId = ownerId;
		mInstanceId = instanceId;
		mInstanceTypeId = instanceTypeId;
		mVoteTypeId = voteTypeId;
		mNotificationHandler = notificationHandler;
		NotificationService<GSFPlayerVoted>.AddListener(PLAYER_VOTED_EVENT, OnPlayerVoted);
	}

	public void InstantiateVotingProcess(VotingCallback callback)
	{
		ClientManager.Instance.UserServiceCall(CREATE_PLAYER_VOTED,
			new GSFCreatePlayerVotedSvc.GSFRequest(mOwnerId, mInstanceId, mInstanceTypeId, null, null, mVoteTypeId, null),
			new GSFSession.CallResponseHandler(OnCreateResponse), new GSFSession.CallErrorHandler(OnError), callback);
	}

	public void Vote(VotingCallback callback, int votes)
	{
		ClientManager.Instance.UserServiceCall(VOTE_ON_PLAYER_VOTED,
			new GSFVoteOnPlayerVotedSvc.GSFRequest(mOwnerId, mInstanceId, mInstanceTypeId, mVoteTypeId, votes),
			new GSFSession.CallResponseHandler(OnVoteResponse), new GSFSession.CallErrorHandler(OnError), callback);
	}

	public void OnDestroy()
	{
		NotificationService<GSFPlayerVoted>.RemoveListener(PLAYER_VOTED_EVENT, OnPlayerVoted);
	}

	private void OnCreateResponse(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFCreatePlayerVotedSvc.GSFResponse body = response.Body as GSFCreatePlayerVotedSvc.GSFResponse;
		// A missing or mistyped context gives a null callback, and the response is then dropped.
		VotingCallback callback = viewContext.Length > 0 ? viewContext[0] as VotingCallback : null;
		if (body != null && callback != null)
		{
			callback(body.playerVoted, body.canVote);
		}
	}

	private void OnVoteResponse(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFVoteOnPlayerVotedSvc.GSFResponse body = response.Body as GSFVoteOnPlayerVotedSvc.GSFResponse;
		if (body == null)
		{
			return;
		}
		// The callback runs before the broadcast, so the voter gets the result first and, when its
		// manager has a handler, gets it again through OnPlayerVoted.
		VotingCallback callback = viewContext.Length > 0 ? viewContext[0] as VotingCallback : null;
		if (callback != null)
		{
			callback(body.playerVoted, body.canVote);
		}
		// A response with no playerVoted still reaches the callback, with null, but is not
		// announced.
		if (body.playerVoted != null)
		{
			NotificationService<GSFPlayerVoted>.Notify(PLAYER_VOTED_EVENT, body.playerVoted);
		}
	}

	private void OnPlayerVoted(GSFPlayerVoted playerVoted)
	{
		// Instance ids are compared with Equals, so managers of other instances ignore the event,
		// as does a manager with a null handler.
		if (mNotificationHandler != null && playerVoted != null && playerVoted.instanceID != null && playerVoted.instanceID.Equals(mInstanceId))
		{
			mNotificationHandler(playerVoted);
		}
	}

	private void OnError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		// Errors are only logged. The callback is never called, so a caller waiting on it gets no
		// answer.
		Debugger.LogError("Voting service call failed");
	}
}
