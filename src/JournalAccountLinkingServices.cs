/*
 * Singleton service for the player's external site links. GetExternalSiteMap stores the caller's
 * callback in a single field, then sends a user service request; when the response arrives, the
 * handler turns it into a list of site names and passes it to that stored callback.
 * SetExternalSiteMap sends the site map and token, and its success handler takes no action.
 */
using System.Collections.Generic;

internal class JournalAccountLinkingServices : IJournalServices
{
    public static readonly JournalAccountLinkingServices Instance = new JournalAccountLinkingServices();

    private ExternalSiteMapCallback mExternalSiteMapCallback;

    ///
    /// @fn JournalAccountLinkingServices()
    /// @brief The constructor.
    ///
    public JournalAccountLinkingServices()
    {
        
    }
    
    public delegate void ExternalSiteMapCallback(List<string> siteNames);
    
    public void GetExternalSiteMap(ExternalSiteMapCallback externalSiteMapCallback)
    {
        // Only one callback is held at a time, so a second request made before the first response
        // arrives replaces it, and both responses go to the newer callback.
        mExternalSiteMapCallback = externalSiteMapCallback;

        UserServiceCall(GSFUserMessageTypes.GET_PLAYER_EXTERNAL_SITE_MAP, 
            new GSFGetPlayerExternalSiteMapSvc.GSFRequest(null),
            GetExternalSiteMapHandler,
            ErrorHandler);
    }

    public void SetExternalSiteMap(string siteMap, string token)
    {
        UserServiceCall(GSFUserMessageTypes.SET_PLAYER_EXTERNAL_SITE_MAP, 
            new GSFSetPlayerExternalSiteMapSvc.GSFRequest(null, siteMap, null, token),
            SetExternalSiteMapHandler,
            ErrorHandler);
    }
    
    private void GetExternalSiteMapHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerExternalSiteMapSvc.GSFResponse gSFResponse = (GSFGetPlayerExternalSiteMapSvc.GSFResponse)response.Body;
        List<string> siteNames = new List<string>();
        
        // A missing body or site list is logged as an error, but the callback still runs, with an
        // empty list.
        if (gSFResponse != null && gSFResponse.playerExternalSiteList != null)
        {
            foreach(GSFPlayerExternalSite gSFPlayerExternalSite in gSFResponse.playerExternalSiteList)
            {
                siteNames.Add(gSFPlayerExternalSite.siteName);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("GSFGetPlayerExternalSiteMapSvc - invalid response");
        }

        if (mExternalSiteMapCallback != null)
        {
            mExternalSiteMapCallback(siteNames);
        }
    }

    /// <summary>
    /// Success needs no follow-up; failures go to the inherited ErrorHandler passed in
    /// SetExternalSiteMap.
    /// </summary>
    private void SetExternalSiteMapHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }
}
