/*
 * Turns quest, mission, rule, asset and invitation operations into server calls. Each public
 * method builds the matching request object, settles on an error handler and passes both to the
 * inherited UserServiceCall under a service id from GSFService.GSFServiceEnum. Most calls hand the
 * caller's callback straight through, so only the caller sees the response. Abandon, complete,
 * start, create, accept, synchronized-object and the context-only CMS mission call instead route
 * the response through a private handler here. That handler reports it to the owning QuestManager
 * and, where the caller gave one, also invokes the caller's callback, which travels in the first
 * view-context slot. A missing error handler is replaced by the inherited ErrorHandler or by the
 * local GetQuestFromIdErrorHandler.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Wrapper class for Quest communication.
/// This class is a derivation of BaseCommunicationManager.
/// </summary>
public class QuestServices : BaseCommunicationManager
{
    /// <summary>
    /// Owner that the routed success handlers report to; the context-only CMS error path also goes
    /// here. It is set only in the constructor and never checked for null, so a missing owner shows
    /// up only when a routed response or CMS error arrives.
    /// </summary>
    private QuestManager parent;
    
    /// <summary>
    /// Constructor storing the owning <code>QuestManager</code> that receives the quest responses.
    /// </summary>
    public QuestServices(QuestManager parent)
    {
        // Keeps the reference as given; nothing here copies or validates the owner.
        this.parent = parent;
    }

    /// <summary>
    /// Overload that leaves both response and error handling to the caller, so QuestManager is not
    /// told about this response by this class.
    /// </summary>
    public void GetCmsMissions (GSFOID questTypeId, List<string> hierarchies, bool returnLocked, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        // A null errorCallback falls back to the inherited ErrorHandler, with the method group
        // converted to the delegate type; a null success callback is passed on unchanged.
        errorCallback = errorCallback ?? ErrorHandler;
        UserServiceCall((int) GSFService.GSFServiceEnum.GSFGetCmsMissionsSvc, new GSFGetCmsMissionsSvc.GSFRequest(questTypeId, hierarchies, returnLocked), callback, errorCallback);
    }

    public void GetCmsMissions(GSFOID questTypeId, List<string> hierarchies, bool returnLocked, params object[] viewContext)
    {
        // Unlike the overload above, this one takes no handlers: success and failure both go to
        // private handlers that pass the response or error, the request and the caller's
        // viewContext on to QuestManager.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetCmsMissionsSvc, new GSFGetCmsMissionsSvc.GSFRequest(questTypeId, hierarchies, returnLocked), OnGetCmsMissions, OnGetCmsMissionsError, viewContext);
    }

    private void OnGetCmsMissions(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        parent.OnGetCmsMissions(response, request, viewContext);
    }

    private void OnGetCmsMissionsError(GSFSession session, GSFErrorMessage errorMessage, GSFRequestMessage request, params object[] viewContext)
    {
        // Errors for this overload never reach the inherited ErrorHandler; QuestManager alone
        // handles them.
        parent.OnGetCmsMissionsError(errorMessage, request, viewContext);
    }

    //Alternate with view context param to help with ambiguous calls with default responses like GetPlayerMissions and GetCmsMissions
    public void GetPlayerMissions(List<string> hierarchies, int pageSize, int offset, GSFGetPlayerQuestAction status, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        errorCallback = errorCallback ?? ErrorHandler;
        // The status enum is sent as its integer value, and the request takes paging first and
        // hierarchies last, the reverse of this method's parameter order; viewContext is handed on
        // with the call.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetPlayerMissionsSvc, new GSFGetPlayerMissionsSvc.GSFRequest(pageSize, offset, (int)status, hierarchies), callback, errorCallback, viewContext);
    }

    /*************************************************************************/
    /// <summary>
    /// Communication call to
    /// <code> GSFGetQuestFromParentSvc</code>
    /// with the
    /// <code> BaseCommunicationManager.UserServiceCall(int serviceID, GSFRequest request, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)</code>
    /// communication call. 
    /// This function requires <code> GSFGetQuestFromParentSvc.GSFRequest</code> as a parameter.
    /// </summary>
    public void GetQuestFromParent(GSFOID parentId, string parentHierarchy, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        // Same null fallback as the ?? form used elsewhere, written out as an explicit delegate
        // construction; both end in the inherited ErrorHandler.
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
			crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

		// The request's third constructor argument is always null from this method.
		UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetQuestFromParentSvc, new GSFGetQuestFromParentSvc.GSFRequest(parentId, parentHierarchy, null), callback, crh);
	}
    public void GetQuestAllFromParent(GSFOID parentId, string parentHierarchy, GSFOID questTypeID, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null)
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        // Same shape as GetQuestFromParent, but against a separate service and with the quest type
        // id filled in.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetQuestAllFromParentSvc, new GSFGetQuestAllFromParentSvc.GSFRequest(parentId, parentHierarchy, questTypeID), callback, crh);
    }

    public void GetQuestFromId(GSFOID templateId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        // Defaults to GetQuestFromIdErrorHandler rather than the base ErrorHandler, so a failed
        // lookup also logs the requested quest id.
        GSFSession.CallErrorHandler crh = errorCallback ?? GetQuestFromIdErrorHandler;

        UserServiceCall((int) GSFService.GSFServiceEnum.GSFGetQuestByIdSvc, new GSFGetQuestByIdSvc.GSFRequest(templateId), callback, crh);
    }

	public void GetInvitedPlayerQuest(GSFOID playerId, GSFOID playerQuestId, GSFOID zoneId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
	{
		// The invited-quest lookup and both quest transaction calls share this same default error
		// handler; each sends its ids exactly as given.
		GSFSession.CallErrorHandler crh = errorCallback ?? GetQuestFromIdErrorHandler;
		
		UserServiceCall((int) GSFService.GSFServiceEnum.GSFGetInvitedPlayerQuestSvc, new GSFGetInvitedPlayerQuestSvc.GSFRequest(playerId, playerQuestId, zoneId), callback, crh);
	}
	
	public void AcceptQuestTransaction(GSFOID playerQuestId, GSFOID questId, GSFOID zoneId, string transactionType, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
	{
		// transactionType is passed through as a plain string; nothing here checks its value.
		GSFSession.CallErrorHandler crh = errorCallback ?? GetQuestFromIdErrorHandler;
		
		UserServiceCall((int) GSFService.GSFServiceEnum.GSFAcceptQuestTransactionSvc, new GSFAcceptQuestTransactionSvc.GSFRequest(playerQuestId, questId, zoneId, transactionType), callback, crh);
	}
	
	public void FinalizeQuestTransaction(GSFOID playerQuestId, GSFOID questId, GSFOID zoneId, string transactionType, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
	{
		// Sends the same four fields as AcceptQuestTransaction, only to the finalize service; the
		// two calls are independent here, and nothing in this class enforces accepting before
		// finalizing.
		GSFSession.CallErrorHandler crh = errorCallback ?? GetQuestFromIdErrorHandler;
		
		UserServiceCall((int) GSFService.GSFServiceEnum.GSFFinalizeQuestTransactionSvc, new GSFFinalizeQuestTransactionSvc.GSFRequest(playerQuestId, questId, zoneId, transactionType), callback, crh);
	}
	
    /// <summary>
    /// Runs the base error handling first, then logs the quest id when the request body is a
    /// GetQuestById request; the invited-quest and transaction requests that share it log none.
    /// </summary>
    protected void GetQuestFromIdErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // Only session, response and request go to the base handler; the viewContext this handler
        // receives is not forwarded.
        base.ErrorHandler(session, response, request);

        // Using as rather than a cast means requests of other services yield null and skip the log
        // line instead of throwing.
        GSFGetQuestByIdSvc.GSFRequest questRequest = request.Body as GSFGetQuestByIdSvc.GSFRequest;
        if (questRequest != null)
            Debugger.LogError("Fail to get QUEST " + questRequest.questID.ToString());
    }

    /*************************************************************************/
    /// <summary>
    /// Communication call to
    /// <code> GSFAbandonQuestSvc</code>
    /// with the
    /// <code> BaseCommunicationManager.UserServiceCall(int serviceID, GSFRequest request, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)</code>
    /// communication call. 
    /// This function requires <code> GSFAbandonQuestSvc.GSFRequest</code> as a parameter.
    /// </summary>
    public void AbandonQuest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId, bool isFailed, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        // Writes both ids through Debugger.LogError on every call, before the request is even
        // sent.
        Debugger.LogError("AbandonQuest " + playerQuestId + " " + questId);

        GSFSession.CallErrorHandler crh = errorCallback ?? ErrorHandler;

        // The caller's callback is passed as view context, not as the success handler, so
        // OnAbandonQuest runs first; an error skips OnAbandonQuest and goes straight to crh.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFAbandonQuestSvc, new GSFAbandonQuestSvc.GSFRequest(playerQuestId, questId, locationId, isFailed), OnAbandonQuest, crh, callback);
    }

    private void OnAbandonQuest(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
		// The first context slot holds whatever AbandonQuest passed as callback; a null there is
		// allowed and only skips the final call.
		GSFSession.CallResponseHandler callback = (GSFSession.CallResponseHandler) viewContext[0];
		
        // QuestManager gets the typed response and request before the caller, so the caller's
        // callback runs only after QuestAbandoned returns.
        parent.QuestAbandoned((GSFAbandonQuestSvc.GSFResponse)response.Body, (GSFAbandonQuestSvc.GSFRequest)request.Body);

		if (callback != null)
			callback(session, response, request);
    }

    /*************************************************************************/
    /// <summary>
    /// Communication call to
    /// <code> GSFCompleteQuestSvc</code>
    /// with the
    /// <code> BaseCommunicationManager.UserServiceCall(int serviceID, GSFRequest request, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)</code>
    /// communication call. 
    /// This function requires <code> GSFCompleteQuestSvc.GSFRequest</code> as a parameter.
    /// </summary>
    public void CompleteQuest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
			crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

		// Context layout for OnCompleteQuest: the callback goes in the first slot and the caller's
		// own viewContext in the second, which the handler unpacks and forwards.
		UserServiceCall((int)GSFService.GSFServiceEnum.GSFCompleteQuestSvc, new GSFCompleteQuestSvc.GSFRequest(playerQuestId, questId, locationId), OnCompleteQuest, crh, callback, viewContext);
    }

    private void OnCompleteQuest(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
		GSFSession.CallResponseHandler callback = (GSFSession.CallResponseHandler) viewContext[0];
        // QuestManager is told first and receives no view context; only the callback gets the
        // pass-through context.
        parent.QuestCompletedSvc((GSFCompleteQuestSvc.GSFResponse)response.Body, (GSFCompleteQuestSvc.GSFRequest)request.Body);

		if (callback != null)
		{
			// When a second slot is present it is read with as, so anything other than an object
			// array reaches the callback as null; when only the callback slot is present, the
			// callback gets no context.
			if (viewContext.Length > 1)
			{ 
				object[] passThroughContext = viewContext[1] as object[];
            	callback(session, response, request, passThroughContext);
			}
			else 
				callback(session, response, request);
		}
    }

    /*************************************************************************/
    /// <summary>
    /// Communication call to
    /// <code> GSFStartQuestSvc</code>
    /// with the
    /// <code> BaseCommunicationManager.UserServiceCall(int serviceID, GSFRequest request, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)</code>
    /// communication call. 
    /// This function requires <code> GSFStartQuestSvc.GSFRequest</code> as a parameter.
    /// </summary>
    public void StartQuest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId,
            List<GSFSpawnedItem> spawnedItems, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null)
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }


        // Uses the same two-slot context as CompleteQuest, which OnStartQuest relies on.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFStartQuestSvc, new GSFStartQuestSvc.GSFRequest(playerQuestId, questId, locationId, spawnedItems), OnStartQuest, crh, callback, viewContext);
    }

    private void OnStartQuest(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
		// Read with a hard cast and no length check: the context must have a second slot holding
		// an object array or null, as StartQuest supplies, or this throws before QuestManager is
		// told.
		object[] passThroughContext = (object[])viewContext[1];
        GSFSession.CallResponseHandler callback = (GSFSession.CallResponseHandler) viewContext[0];
        // Unlike OnCompleteQuest, QuestManager also receives the pass-through context here, and
        // the callback always gets it, even when it is null.
        parent.QuestStartedSvc((GSFStartQuestSvc.GSFResponse)response.Body, (GSFStartQuestSvc.GSFRequest)request.Body, passThroughContext);

		if(callback != null)
        	callback(session, response, request, passThroughContext);
    }

    /*************************************************************************/
    /// <summary>
    /// Communication call to
    /// <code> GSFGetPlayerQuestsSvc</code>
    /// with the
    /// <code> BaseCommunicationManager.UserServiceCall(int serviceID, GSFRequest request, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)</code>
    /// communication call. 
    /// This function requires <code> GSFGetPlayerQuestsSvc.GSFRequest</code> as a parameter.
    /// </summary>
    public void GetPlayerQuests(GSFOID npcId,
        int limit, int offset, int action, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback ?? ErrorHandler;

        // The request takes limit, offset and action first and the npc id last, the reverse of
        // this method's parameters; action is a plain int here, not the GSFGetPlayerQuestAction
        // enum that GetPlayerMissions takes.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetPlayerQuestsSvc, new GSFGetPlayerQuestsSvc.GSFRequest(limit, offset, action, npcId), callback, crh);
    }
	
	public void GetPlayerQuestsByIds(List<GSFOID> questIds, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
	{
		GSFSession.CallErrorHandler crh = errorCallback ?? ErrorHandler;
		
		// The id list goes into the request as given; no empty or duplicate check is made here.
		UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetPlayerQuestsByQuestIdsSvc, new GSFGetPlayerQuestsByQuestIdsSvc.GSFRequest(questIds), callback, crh);
	}
    /*************************************************************************/
    /// <summary>
    /// Communication call to
    /// <code> GSFCreatePlayerMissionSvc</code>
    /// with the
    /// <code> BaseCommunicationManager.UserServiceCall(int serviceID, GSFRequest request, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)</code>
    /// communication call. 
    /// This function requires <code> GSFCreatePlayerMissionSvc.GSFRequest</code> as a parameter.
    /// </summary>
    public void CreatePlayerMission(GSFOID missionID, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
			crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

		// Goes straight to the caller's callback with viewContext, so this class does not notify
		// QuestManager of the new mission.
		UserServiceCall((int)GSFService.GSFServiceEnum.GSFCreatePlayerMissionSvc, new GSFCreatePlayerMissionSvc.GSFRequest(missionID), callback, crh, viewContext);
    }


    /*************************************************************************/
    /// <summary>
    /// Communication call to
    /// <code> GSFCreateQuestSvc</code>
    /// with the
    /// <code> BaseCommunicationManager.UserServiceCall(int serviceID, GSFRequest request, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)</code>
    /// communication call. 
    /// This function requires <code> GSFCreateQuestSvc.GSFRequest</code> as a parameter.
    /// </summary>
    public void CreateQuest(GSFOID questId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null)
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        // The callback travels as the only context entry, which OnCreateQuest reads back from the
        // first slot.
        UserServiceCall((int) GSFService.GSFServiceEnum.GSFCreateQuestSvc, new GSFCreateQuestSvc.GSFRequest(questId), OnCreateQuest, crh, callback);
    }

    private void OnCreateQuest(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFSession.CallResponseHandler callback = (GSFSession.CallResponseHandler)viewContext[0];

        // The order differs from the other routed handlers: the caller's callback runs before
        // QuestManager.QuestCreated, so it sees QuestManager before QuestCreated has run.
        if(callback != null)
            callback(session, response, request);
        parent.QuestCreated((GSFCreateQuestSvc.GSFResponse)response.Body, (GSFCreateQuestSvc.GSFRequest)request.Body);
    }

    /*************************************************************************/
    /// <summary>
    /// Communication call to
    /// <code> GSFAcceptQuestSvc</code>
    /// with the
    /// <code> BaseCommunicationManager.UserServiceCall(int serviceID, GSFRequest request, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)</code>
    /// communication call. 
    /// This function requires <code> GSFAcceptQuestSvc.GSFRequest</code> as a parameter.
    /// </summary>
    public void AcceptQuest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        // Logs both ids through Debugger.LogError before sending, as AbandonQuest does.
        Debugger.LogError("AcceptQuest " + playerQuestId.ToString() + " " + questId);
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null)
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        UserServiceCall((int) GSFService.GSFServiceEnum.GSFAcceptQuestSvc, new GSFAcceptQuestSvc.GSFRequest(playerQuestId, questId, locationId), OnAcceptQuest, crh, callback);
    }

    private void OnAcceptQuest(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFSession.CallResponseHandler callback = (GSFSession.CallResponseHandler)viewContext[0];

        // As with abandon, QuestAccepted runs before the caller's callback; errors bypass both and
        // go to crh.
        parent.QuestAccepted((GSFAcceptQuestSvc.GSFResponse)response.Body, (GSFAcceptQuestSvc.GSFRequest)request.Body);

        if(callback != null)
            callback(session, response, request);
    }

    /// <summary>
    /// Posts one quest item with its spawn and placement data in a single request; the twelve
    /// values reach the request constructor in the same order as the parameters, and viewContext is
    /// forwarded to the caller's callback.
    /// </summary>
    public void AddQuestItem(GSFOID playerQuestId, GSFOID questId, string itemInstanceUUID, GSFOID itemId, int count, string spawnPoint,
            GSFOID zoneId, GSFObjectPosition objectPosition, GSFOID placedNpcId,
            GSFOID placedZoneId, string placedText, GSFObjectPosition placedObjectPosition, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null)
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        UserServiceCall((int)GSFService.GSFServiceEnum.GSFAddQuestItemSvc, new GSFAddQuestItemSvc.GSFRequest(playerQuestId, questId, itemInstanceUUID, itemId, count, spawnPoint,
            zoneId, objectPosition, placedNpcId, placedZoneId, placedText, placedObjectPosition), callback, crh, viewContext);
    }

	public void ManageSynchronizedObjects(GSFOID playerQuestID, GSFOID questID, GSFOID locationID, List<GSFSynchronizableObject> syncObjects, short action, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        // The object list and action code go out unchanged; OnManageSynchronizedObject gets the
        // callback through the context, so QuestManager.OnManageSyncObjects runs before it.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFManageSynchronizedObjectsSvc, new GSFManageSynchronizedObjectsSvc.GSFRequest(playerQuestID, questID, locationID, syncObjects, action), OnManageSynchronizedObject, crh, callback);
    }

    private void OnManageSynchronizedObject(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFSession.CallResponseHandler callback = (GSFSession.CallResponseHandler)viewContext[0];
        parent.OnManageSyncObjects((GSFManageSynchronizedObjectsSvc.GSFResponse)response.Body, (GSFManageSynchronizedObjectsSvc.GSFRequest)request.Body);

        if (callback != null)
            callback(session, response, request);
    }
    /*************************************************************************/
    public void GetRuleInfo(GSFOID objectId, bool detail, GSFOID ownerId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
			crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

		// The rule queries from here through GetRuleInstanceInfoList are plain pass-throughs: each
		// copies its arguments into the request in parameter order and lets the caller's callback
		// see the response directly.
		UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetRuleInfoSvc, new GSFGetRuleInfoSvc.GSFRequest(objectId, detail, ownerId), callback, crh);
    }
    /*************************************************************************/
    public void GetRuleCount(GSFOID instanceId, GSFOID templateId, GSFOID locationId, string expression, GSFOID ownerId, bool evaluate, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
			crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

		// expression is sent as a raw string and evaluate as a flag; nothing here parses or checks
		// either.
		UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetRuleCountSvc, new GSFGetRuleCountSvc.GSFRequest(instanceId, templateId, locationId, expression, ownerId, evaluate), callback, crh);
    }
    /*************************************************************************/
    public void GetRuleInstanceData(GSFOID instanceId, GSFOID templateId, GSFOID locationId, string expression, bool details, GSFOID playerID, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
			crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetRuleInstanceDataSvc, new GSFGetRuleInstanceDataSvc.GSFRequest(instanceId, templateId, locationId, expression, details, playerID), callback, crh);
    }
    /*************************************************************************/
    public void GetRuleInstanceInfo(GSFOID instanceID, GSFOID templateID, GSFOID locationID, bool details, GSFOID ownerID, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
			crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetRuleInstanceInfoSvc, new GSFGetRuleInstanceInfoSvc.GSFRequest(instanceID, templateID, locationID, details, ownerID), callback, crh);
    }
    /*************************************************************************/
    public void GetRuleInstanceInfoList(List<GSFOID> instanceIDs, bool details, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
			crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetRuleInstanceInfoListSvc, new GSFGetRuleInstanceInfoListSvc.GSFRequest(instanceIDs, details), callback, crh);

    }
    
    public void GetNpcsWithQuestOffer(GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null)
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        // The request is built with no arguments; whatever the server returns goes only to the
        // caller's callback.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetNpcsWithQuestOfferSvc, new GSFGetNpcsWithQuestOfferSvc.GSFRequest(), callback, crh);
    }

    /*************************************************************************/
    public void QuestEventInProgress(GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null)
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        UserServiceCall((int)GSFService.GSFServiceEnum.GSFQuestEventInProgressSvc, new GSFQuestEventInProgressSvc.GSFRequest(), callback, crh);
    }


    /*************************************************************************/
    /// <summary>
    /// Communication call to
    /// <code> GSFGetAssetsByOIDsSvc</code>
    /// with the
    /// <code> BaseCommunicationManager.UserServiceCall(int serviceID, GSFRequest request, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)</code>
    /// communication call. 
    /// This function requires <code> GSFGetAssetsByOIDsSvc.GSFRequest</code> as a parameter.
    /// </summary>
    public void GetAssetsByOIDs(List<GSFOID> oids, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null) 
        {
			crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

		// viewContext is handed on unchanged with the call.
		UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetAssetsByOIDsSvc, new GSFGetAssetsByOIDsSvc.GSFRequest(oids), callback, crh, viewContext);
    }

    public void SendQuestInvitations(
        GSFOID playerQuestID,
        List<GSFOID> inviteeList,
        GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null)
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        // The request takes the invitee list first and the player quest id second, the reverse of
        // this method's parameters.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFSendQuestInviteSvc,
                        new GSFSendQuestInviteSvc.GSFRequest(inviteeList, playerQuestID),
                        callback, crh);
    }

    public void GetQuestItems(
        GSFOID playerQuestID,
        GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        GSFSession.CallErrorHandler crh = errorCallback;
        if (crh == null)
        {
            crh = new GSFSession.CallErrorHandler(ErrorHandler);
        }

        // Like GetAssetsByOIDs, this forwards viewContext and leaves the response to the caller's
        // callback.
        UserServiceCall((int)GSFService.GSFServiceEnum.GSFGetQuestItemsSvc,
                        new GSFGetQuestItemsSvc.GSFRequest(playerQuestID),
                        callback, crh, viewContext);
    }
}
