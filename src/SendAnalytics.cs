/*
 * Queue step that sends a single BI action through the rule engine, using the activity type and
 * attribute list given at construction, and then ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class SendAnalytics : QueueableObject
{	
	private RuleEngineEventManager.BIElements mActivityType;
	private List<string> mAttributes;
	
	public SendAnalytics(RuleEngineEventManager.BIElements activityType, List<string> attributes)
	{
		mActivityType = activityType;
		mAttributes = attributes;
	}

	public override void Begin()
	{
		// Send our stuff off
		RuleEngineEventManager.Instance.PerformEvent(RuleEngineEventManager.Actions.BI, mActivityType, null, mAttributes);
		End();
	}

}
