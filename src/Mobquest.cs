/*
 * Tracks a shared collection quest. collectedAmount totals entries across all participants and
 * clamps the result so it never drops below the last returned value or rises above totalAmount.
 * yourParticipation reports the local player's share. ParseTemplateExpressions turns the
 * eventableTemplateExpressions strings into per-award-level key/value maps in
 * awardLevelProperties, so those strings must be filled before it runs.
 */
using System;
using System.Collections.Generic;


public class Mobquest : MultiplayerNonSyncQuest 
{
	public override QuestType			questType	{ get { return QuestType.Mobquest; } }

	public LDMultiplayerQuest							trigger;
	/// <summary>
	/// A negative value disables the upper clamp in collectedAmount.
	/// </summary>
	public int											totalAmount				= -1;
	public GSFOID										currentLeader;
	/// <summary>
	/// Last value returned by collectedAmount; the getter itself updates it on every read.
	/// </summary>
	public int											mPreviousTotal;

	public List<string> 								eventableTemplateExpressions = new List<string>();
	public Dictionary<string, Dictionary<string,string>>	awardLevelProperties 	= new Dictionary<string, Dictionary<string,string>>();
	public string										templateHierarchy		= string.Empty;
											
		
	// Accessors ----------------------------------------------

	public int collectedAmount  { get { 
					int count = 0;
					foreach (KeyValuePair<GSFOID, QuestParticipant> kvp in participants)
					{ 
						// Counts collected entries, not their quantity; GetTotalCollectAmount sums
						// quantities instead.
						count += kvp.Value.collectedItems.Count;
					}
					// if MY count has REGRESSED, then something has gone wrong badly
					if (count < mPreviousTotal && participants.Count > 0)
					{
						Debugger.LogError("Something is wrong - case 1 - total = " + count + ", previous total = " + mPreviousTotal );
						// Example: a previous total of 5 and a recount of 3 returns 5; with
						// totalAmount 10, a recount of 12 returns 10.
						count = mPreviousTotal; // try to cope! with errors at our end
					}
					if (count > totalAmount && totalAmount >= 0)
					{
						Debugger.LogError("Something is wrong - case 2 - total = " + count + ", total amount = " + totalAmount );
						count = totalAmount;// try to cope! with errors at our end
					}
					mPreviousTotal = count;
					return count;
				}
			 }

	public int yourParticipation { get{ 
					int count = 0;
					if (participants.ContainsKey(ClientManager.Instance.player.oid))
					{
						count = participants[ClientManager.Instance.player.oid].collectedItems.Count;
					}
					return count;
				}
			}
		
	// Methods ------------------------------------------------

	public void ParseTemplateExpressions() {
		foreach (string te in eventableTemplateExpressions) {
			int startIndex = te.IndexOf('@');
			if (startIndex < 0) {
				Debugger.LogWarning("Bad template expression: " + te);
				continue;
			}
			// Example: "x@Gold:t@count:5" keeps "@Gold:t@count:5", picks Gold, splits into "",
			// "Gold:t" and "count:5", and stores count → 5.
			string awardTemplate = te.Substring(startIndex);

			string awardLevel;
			// The first of Bronze, Silver or Gold found anywhere in the remainder wins;
			// expressions naming none of them are skipped.
			if (awardTemplate.Contains("Bronze")) {
				awardLevel = "Bronze";
			} else if (awardTemplate.Contains("Silver")) {
				awardLevel = "Silver";
			} else if (awardTemplate.Contains("Gold")) {
				awardLevel = "Gold";
			} else {
				continue;
			}

			// Only the first expression seen for each level is parsed; later ones for the same
			// level are ignored.
			if (awardLevelProperties.ContainsKey(awardLevel)) {
				continue;
			}

			awardLevelProperties.Add(awardLevel, new Dictionary<string, string>());

			string[] lineParts = awardTemplate.Split(new char[] { '@' });

			foreach (string when in lineParts) {
				if (when.Length == 0) continue;
				string[] parts = when.Split(new char[] { ':' } );		
				string key = parts[0];
				string value = parts[1];

				if (key == awardLevel) continue; // We don't care about the award level template here.
				awardLevelProperties[awardLevel].Add(key, value);
			}
		}
	}
}
