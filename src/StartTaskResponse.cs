/*
 * Holds the quest id, an action stack and players for a started task.
 */
using System.Collections.Generic;


public class StartTaskResponse
{
	public GSFOID PlayerQuestId;
	public Stack<TaskAction> Actions;
	public List<GSFPlayer> Players;
}
