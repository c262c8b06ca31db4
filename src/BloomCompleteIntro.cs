/*
 * Finishes the intro step. StartScript removes the chat widget named by NPCChatRoot and sends an
 * ADD_EVENT user service call. When that call answers, CompleteIntroHandler requests the zone
 * list. AfterZone then checks the spring zone, completes the tutorial and looks for new missions.
 * A failed call only logs, and the chain stops there.
 */
using System.Collections.Generic;
using static GSFService;
using UnityEngine;

public class BloomCompleteIntro : LDScript {
    public string NPCChatRoot = string.Empty;
    
    public override void StartScript()
    {
        UIWidget root = UIManager.Instance.root.FindWidget(NPCChatRoot);
        if (root != null)
        {
            root.visible = false;
            root.DestroySelf();
        }
        
        ClientManager.Instance.UserServiceCall(GSFUserMessageTypes.ADD_EVENT,
                                               new GSFAddEventSvc.GSFRequest(new GSFOID(322570323318584371L), null, null, null, null, null, false),
                                               new GSFSession.CallResponseHandler(this.CompleteIntroHandler),
                                               new GSFSession.CallErrorHandler( this.ErrorHandler ) );
    }
    
    public override void EndScript()
    {
        StopAllCoroutines();
        
        goToNextScript();
    }

    public void ErrorHandler( GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext )
    {
        Debug.Log("Error");
    }

    private void CompleteIntroHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.LogError ("completeIntroHandler");
        // The listener is added before GetZones is called so the event it raises is heard.
        // AfterZone removes it so later zone fetches don't complete the tutorial again.
        NotificationService<List< GSFZone >>.AddListener( "GetZonesEvent", AfterZone );
        ZoneManager.Instance.GetZones(true);
    }
    
    private void AfterZone( List<GSFZone> zones )
    {
        NotificationService<List<GSFZone>>.RemoveListener( "GetZonesEvent", AfterZone );
        USHUDInterface.Instance.CheckSpringZoneLocked();
        ClientManager.Instance.CompleteTutorial();
        MissionController.Instance.CheckForNewMissions();
    }
}
