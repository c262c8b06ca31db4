/*
 * Hides or shows its owner from a quest rule: OnSerializeFrom reads an OID tag and requests that
 * rule's info, and RuleInfoHandler looks up "Unlocked" in the returned property tree. It also sets
 * enabled on a USShowOnBuilderModes script on the same owner, since that script's OnUpdate only
 * changes visibility while enabled.
 */
using System;
using UnityEngine; // For logs

public class USEnableUponCondition : UIScript
{
	private void RuleInfoHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRuleInfoSvc.GSFResponse resp = (GSFGetRuleInfoSvc.GSFResponse)(response.Body);
		// Get the unlocked rule
		bool isEnabled = false;
		try
		{
			// A missing rule, or a value Convert.ToBoolean cannot parse such as "1", leaves the
			// owner hidden.
			string ruleVal = this.FindRule(resp.property, "Unlocked");
			if (ruleVal != null)
			{
				isEnabled = Convert.ToBoolean(ruleVal);					
			}
		}
		catch (Exception e)
		{
			isEnabled = false;
			Debug.LogError("USEnableUponCondition - Error in parsing rule");
		}
		
		USShowOnBuilderModes showScript = owner.GetScript<USShowOnBuilderModes>();
		if (showScript != null)
		{
			showScript.enabled = isEnabled;
		}
		owner.visible = isEnabled;
	}
	
	
	/// <summary>
	/// Depth-first search: own properties first, then each child in group order; the first match
	/// wins, null when no node has the name.
	/// </summary>
	private string FindRule(GSFRuleProperty ruleProperty, string ruleName)
	{
		string ruleValue = null;
		if (ruleProperty.properties != null)
		{
			if (ruleProperty.properties.TryGetValue (ruleName, out ruleValue))
			{
				return ruleValue;
			}
		}
		
		if (ruleProperty.childrenGroup != null)
		{
			foreach (var value in ruleProperty.childrenGroup)
			{
				foreach (var subP in value.Value)
				{
					ruleValue = FindRule(subP, ruleName);
					if (ruleValue != null) { return ruleValue; }
				}
			}
		}
		
		// If we couldn't find it, return null
		return null;
	}

	
	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("OID"))
		{
			string ruleRootString = node.AsString();
			long ruleRoot = 0;
			try
			{
				ruleRoot = Convert.ToInt64(ruleRootString);
				QuestManager.Instance.GetRuleInfo(new GSFOID(ruleRoot), true, null, RuleInfoHandler, null);
			}
			catch (Exception e)
			{
				Debug.LogError("USEnableUponCondition - Invalid OID " + ruleRootString);
			}
		}
	}
}
