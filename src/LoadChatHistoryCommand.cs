/*
 * Requests the player's chat history from ChatManager and ends on the ChatHistoryEvent
 * notification after unsubscribing. The history list is not used here.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadChatHistoryCommand : QueueableObject
{
    public LoadChatHistoryCommand() { }

    public override void Begin()
    {
        NotificationService<List<GSFPlayerChat>>.AddListener("ChatHistoryEvent", ChatHistoryResponse);
        ChatManager.Instance.GetPlayerChatHistory();
    }

    private void ChatHistoryResponse(List<GSFPlayerChat> chatHistory)
    {
        NotificationService<List<GSFPlayerChat>>.RemoveListener("ChatHistoryEvent", ChatHistoryResponse);
        End();
    }
}
