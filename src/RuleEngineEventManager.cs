using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends rule engine events: CMS events (by event id) go to the server as ADD_EVENT; the
/// client's named actions (page hits, opened UI, BI elements) go out as analytics hits.
/// </summary>
public class RuleEngineEventManager
{
	public enum Actions
	{
		BI,
		OpenUI,
		PageHit,
		ApproachNPC,
		CollectDynamicSurprise
	}

	public enum BIElements
	{
		Called,
		Return,
		HelpGuide,
		QuestFailed,
		StartActivity,
		CompleteActivity
	}

	public enum UIElements
	{
		WorldShop,
		DressYourZing
	}

	private const int ADD_EVENT = 316;

	public static readonly RuleEngineEventManager Instance = new RuleEngineEventManager();

	protected RuleEngineEventManager()
	{
	}

	public void PerformEvent<T>(Actions action, T element)
	{
		PerformEvent<T>(action, element, null, null);
	}

	/// <summary>
	/// The hit reads "/action/element[/context][/attribute...]".
	/// </summary>
	public void PerformEvent<T>(Actions action, T element, GSFOID contextId, List<string> attributes)
	{
		System.Text.StringBuilder code = new System.Text.StringBuilder();
		code.Append("/").Append(action.ToString());
		string elementName = element == null ? string.Empty : element.ToString();
		if (!string.IsNullOrEmpty(elementName))
		{
			code.Append("/").Append(elementName);
		}
		if (contextId != null)
		{
			code.Append("/").Append(contextId.ToLong());
		}
		if (attributes != null)
		{
			foreach (string attribute in attributes)
			{
				code.Append("/").Append(attribute);
			}
		}
		BIManager.Instance.SendGoogleAnalytics(code.ToString());
	}

	/// <summary>
	/// A CMS event raised within a player quest (the quest is its context).
	/// </summary>
	public void PerformEvent(GSFOID eventId, GSFOID playerQuestId)
	{
		List<GSFOID> contextIds = null;
		if (playerQuestId != null)
		{
			contextIds = new List<GSFOID>();
			contextIds.Add(playerQuestId);
		}
		SendEvent(new GSFAddEventSvc.GSFRequest(eventId, null, null, null, contextIds, null, false, 1));
	}

	/// <summary>
	/// A CMS event about an object and/or an item template.
	/// </summary>
	public void PerformEvent(GSFOID eventId, GSFOID eventObjectId, GSFOID targetObjectTemplateId, List<string> attributes)
	{
		SendEvent(new GSFAddEventSvc.GSFRequest(eventId, eventObjectId, null, targetObjectTemplateId, null, attributes, false, 1));
	}

	private void SendEvent(GSFAddEventSvc.GSFRequest request)
	{
		ClientManager.Instance.UserServiceCall(ADD_EVENT, request, new GSFSession.CallResponseHandler(OnEventResponse), new GSFSession.CallErrorHandler(OnEventError));
	}

	private void OnEventResponse(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
	}

	private void OnEventError(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError("Rule engine event failed");
	}
}
