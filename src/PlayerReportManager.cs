/*
 * Drives the report-a-player window as a singleton. DisplayReportUI records the reported player,
 * registers the click handlers once and loads the report layout asynchronously. When the layout
 * arrives, the player is paused, the window is built with the reported name filled in, and the
 * report HUD is shown. Choosing a reason copies that button's label into the confirm text and arms
 * the Yes handler. Yes sends the abuse report with the label as subject and then closes the HUD,
 * as Cancel does. Every reported id is kept in a list that callers can read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerReportManager : BaseCommunicationManager
{
    /// <summary>
    /// These values are passed as each reason button's click param and cast back in
    /// HandleSelectReport.
    /// </summary>
    private enum ReportType
    {
        PersonalInfo = 0,
        Harassment = 1,
        Inappropriate = 2
    };

    private const string REPORT_LAYOUT = "UI/Layouts/Report_Layout.txt";
    private string mReportComment = String.Empty;
    /// <summary>
    /// Label of the last chosen reason button; it becomes the report subject.
    /// </summary>
    private string mReasonSelected = String.Empty;
    
    /// <summary>
    /// Each delegate is created and registered on the first display and then kept, so reopening the
    /// window does not register the same handler twice.
    /// </summary>
    private EventDelegate mReportEventPersonalInfo;
    private EventDelegate mReportEventHarassment;
    private EventDelegate mReportEventInappropriate;
    private EventDelegate mReportSend;
    private EventDelegate mReportCancel;
    private ReportType mCurrentReportType;
    /// <summary>
    /// Infraction type sent with every report made from this window.
    /// </summary>
    private GSFOID mDefaultInfraction = new GSFOID(329044247778506208L);

    public static readonly PlayerReportManager Instance = new PlayerReportManager();
    
    /// <summary>
    /// Set on every DisplayReportUI call and read later by the layout callback and the confirm
    /// handler, so the latest call decides who is reported.
    /// </summary>
    private GSFOID mReportedUser;
    private List<GSFOID> mReportedUsers = new List<GSFOID>();
    public List<GSFOID> reportedUsers 
    { 
        get {return mReportedUsers;} 
    }

    private PlayerReportManager() { }
    
    public void DisplayReportUI(GSFOID user)
    {
        mReportedUser = user;
        
        Debug.LogWarning("REPORTED USER:" + mReportedUser);
        
        // PersonalInfo
        if (mReportEventPersonalInfo == null)
        {
            mReportEventPersonalInfo = new EventDelegate();
            mReportEventPersonalInfo.eventName = "USReportButtonPersonalInfo: Click";
            mReportEventPersonalInfo.callback = HandleSelectReport;
            mReportEventPersonalInfo.param = ReportType.PersonalInfo;
            EventReceiver.RegisterEvent(mReportEventPersonalInfo);
        }

        // Harassment
        if (mReportEventHarassment == null)
        {
            mReportEventHarassment = new EventDelegate();
            mReportEventHarassment.eventName = "USReportButtonVerbalHarassment: Click";
            mReportEventHarassment.callback = HandleSelectReport;
            mReportEventHarassment.param = ReportType.Harassment;
            EventReceiver.RegisterEvent(mReportEventHarassment);
        }
        
        // Inappropriate
        if (mReportEventInappropriate == null)
        {
            mReportEventInappropriate = new EventDelegate();
            mReportEventInappropriate.eventName = "USReportButtonInappropriate: Click";
            mReportEventInappropriate.callback = HandleSelectReport;
            mReportEventInappropriate.param = ReportType.Inappropriate;
            EventReceiver.RegisterEvent(mReportEventInappropriate);
        }
        
        // Cancel, like Yes, closes the window and the menu state it pushed
        if (mReportCancel == null)
        {
            mReportCancel = new EventDelegate();
            mReportCancel.eventName = "ReportCancel: Click";
            mReportCancel.callback = HandleCloseReport;
            EventReceiver.RegisterEvent(mReportCancel);
        }
        
        // Loading is asynchronous; the window only appears in HandleReportLayoutLoaded.
        DownloadManager.LoadAsset(REPORT_LAYOUT, HandleReportLayoutLoaded, typeof(TreeNode));
    }
    
    /// <summary>
    /// Receives the ReportType registered as the button param. Each case finds its own reason
    /// button under the report root and reads its label, so the subject sent is the text the player
    /// saw.
    /// </summary>
    private void HandleSelectReport(object param)
    {
        mCurrentReportType = (ReportType)param;
        
        UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Report_Layout");
        UITextArea confirmText;
        switch(mCurrentReportType)
        {
            case ReportType.Harassment:
                UIWidget harass = widget.FindWidget("ButtonSelectHarass", true);
                confirmText = harass.FindWidget("Button Text", true) as UITextArea;
                mReasonSelected = confirmText.text;
                break;
            case ReportType.Inappropriate:
                UIWidget inappropr = widget.FindWidget("ButtonSelectInappropriate", true);
                confirmText = inappropr.FindWidget("Button Text", true) as UITextArea;
                mReasonSelected = confirmText.text;
                break;
            case ReportType.PersonalInfo:
                UIWidget personal = widget.FindWidget("ButtonSelectPersonal", true);
                confirmText = personal.FindWidget("Button Text", true) as UITextArea;
                mReasonSelected = confirmText.text;
                break;
        }
        
        if (widget != null)
        {
            confirmText = widget.FindWidget("ConfirmText", true) as UITextArea;
            confirmText.text = mReasonSelected;
        }
              
        // The Yes handler is registered on the first reason selection, so Yes has no handler from
        // this class until a reason has been picked once.
        if (mReportSend == null)
        {
            mReportSend = new EventDelegate();
            mReportSend.eventName = "ReportYes: Click";
            mReportSend.callback = HandleConfirmReport;
            EventReceiver.RegisterEvent(mReportSend);
        }
    }
    
    private void HandleConfirmReport(object param)
    {
        // Reports from this window are always sent as chat reports with the fixed infraction type.
        Report(mDefaultInfraction, mReasonSelected, mReportComment, mReportedUser, true);
        HandleCloseReport(param);
    }
    
    /// <summary>
    /// Only the report HUD is switched off here.
    /// </summary>
    private void HandleCloseReport(object param)
    {
        HUDManager.Instance.ToggleReportPlayerHUD(false);
    }
    
    private void HandleReportLayoutLoaded(string path, object node, object param)
    {
        Debug.LogWarning("REPORTED USER:" + mReportedUser);
        
        USPausePlayer.PausePlayer();
        UIManager.Instance.SerializeFrom(node as TreeNode);
                
        // Each of the three name texts has its [PLAYERNAME] token replaced with the reported
        // player's spawn name; a text widget that is not found is skipped.
        UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Report_Layout");
        if (widget != null)
        {
            widget.BringToFront();
            
            UITextArea confirmText = widget.FindWidget("NameText1") as UITextArea;
            if (confirmText != null)
            {
                confirmText.text = confirmText.text.Replace("[PLAYERNAME]", PlayerInstancesManager.Instance.GetSpawnInfo[mReportedUser].playerName);
            }
            confirmText = widget.FindWidget("NameText2") as UITextArea;
            if (confirmText != null)
            {
                confirmText.text = confirmText.text.Replace("[PLAYERNAME]", PlayerInstancesManager.Instance.GetSpawnInfo[mReportedUser].playerName);
            }
            confirmText = widget.FindWidget("NameText3") as UITextArea;
            if (confirmText != null)
            {
                confirmText.text = confirmText.text.Replace("[PLAYERNAME]", PlayerInstancesManager.Instance.GetSpawnInfo[mReportedUser].playerName);
            }
            // The HUD is shown only when the report root was found.
            HUDManager.Instance.ToggleReportPlayerHUD(true);
        }
    }
    
    /// <summary>
    /// Sends one abuse report through the user service. The player id is appended to reportedUsers
    /// at once, before any response, and repeated reports add duplicate entries.
    /// </summary>
    public void Report(GSFOID infractionTypeID, string subject, string details, GSFOID playerID, bool isChat)
    {
        Debug.LogWarning("Reporting " + playerID + " for " + infractionTypeID + " : " + subject + " : " + details);
        UserServiceCall(Service.ServiceID.GSFReportAbuseSvc, new GSFReportAbuseSvc.GSFRequest(infractionTypeID, subject, details, playerID, isChat), ReportHandler, ErrorHandler);
        mReportedUsers.Add(playerID);
    }
    
    /// <summary>
    /// Runs when the service answers; errors go to ErrorHandler instead.
    /// </summary>
    private void ReportHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, "We're very sorry this player upset you. We will investigate the matter right away.");
    }
}
