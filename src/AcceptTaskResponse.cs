/*
 * Holds the server's reply to accepting a task; most fields are nullable.
 */
using System;

public class AcceptTaskResponse {
	public GSFOID PlayerQuestId;
	public int? TimeToRecruit;
	public int? NPCRadio;
	public String TaskObjective;
	public int? EnergyDemand;	
}
