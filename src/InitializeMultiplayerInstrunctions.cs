/*
 * Builds the instructions UI for the given quest, calls LoadUI on it and ends right after that
 * call.
 */
using UnityEngine;

public class InitializeMultiplayerInstrunctions : QueueableObject
{
	private QuestBase mQuest;

	public InitializeMultiplayerInstrunctions(QuestBase quest)
	{
		mQuest = quest;
	}

	public override void Begin ()
    {
        MultiplayerQuestIntructionsUI instructions = new MultiplayerQuestIntructionsUI(mQuest);
        instructions.LoadUI();

		End();
	}
}
