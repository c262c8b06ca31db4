/*
 * Requests chat channel types from ChatManager and ends when ChatChannelEvent delivers them. The
 * list is not kept here, and the listener is removed before ending.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadChatChannelTypesCommand : QueueableObject
{
    public LoadChatChannelTypesCommand() { }

    public override void Begin()
    {
        NotificationService<List<GSFChatChannelType>>.AddListener("ChatChannelEvent", ChatChannelResponse);
        ChatManager.Instance.GetChatChannelTypes();
    }

    private void ChatChannelResponse(List<GSFChatChannelType> items)
    {
        NotificationService<List<GSFChatChannelType>>.RemoveListener("ChatChannelEvent", ChatChannelResponse);
        End();
    }
}
