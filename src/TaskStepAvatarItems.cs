/*
 * Requests one avatar's items from the user server through CMSVerify.Instance.
 */
using UnityEngine;

using static GSFGetAvatarItemsSvc;

public class TaskStepAvatarItems : TaskStep
{
	private GSFOID playerId;
	private GSFOID avatarId;

    public TaskStepAvatarItems(GSFOID playerId, GSFOID avatarId) : base(UserMessageType.GSF_GET_AVATAR_ITEMS) 
	{
		this.playerId = playerId;
		this.avatarId = avatarId;
	}

    public override void Run()
    {
		// The request takes the avatar id first and the player id second, the reverse of the
		// constructor's order.
		CMSVerify.Instance.UserServiceCall(this.type, new GSFGetAvatarItemsSvc.GSFRequest( avatarId, playerId ), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
