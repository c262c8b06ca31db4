/*
 * Runs the account-linking page of the journal. On construction it picks its bookmark button and
 * resets the linking UI through broadcast events. The first time the tab is selected, it asks
 * JournalAccountLinkingServices for the list of linked external sites and shows either the input
 * form or the success view, depending on whether GameSettings.WkSiteMap is in that list. While the
 * journal is open, a handler for "LinkAccounts: Click" is registered. It reads the username and
 * password widgets, disables the link button and passes the credentials to a WKLinkCommunication
 * component.
 */
using System.Collections.Generic;

using UnityEngine;

public class JournalAccountLinkingTab : JournalTab
{
	private const string cAccountLinkingBM = @"LinkedBtn";
    private const string cUserNameText = @"UsernameTextField";
    private const string cPasswordText = @"PasswordTextField";

	/// <summary>
	/// Set only by the site-map callback; once true, later tab selections send no further site-map
	/// request.
	/// </summary>
	private bool mUpdatedUI = false;
    /// <summary>
    /// Non-null exactly while the click handler is registered, so opening the journal twice does
    /// not register it twice.
    /// </summary>
    private EventDelegate mLinkAccounts = null;

	public JournalAccountLinkingTab(UIWidget pJournalRoot) : base(pJournalRoot, "AccountLinking")
	{
		InitBookmarks();

		// Both the input form and the success view start hidden with no error text, so neither
		// shows until the site-map reply arrives.
		EventReceiver.TriggerEvent( "ShowLinkingInput", false );
		EventReceiver.TriggerEvent( "ShowLinkingSuccess", false );
		EventReceiver.TriggerEvent( "ShowLinkingErrorText", string.Empty );
		EventReceiver.TriggerEvent( "LinkButtonEnabled", null );
	}

	protected override bool InitBookmarks()
	{
		if (!base.InitBookmarks())
			return false;

		UISelectiveTweenButton lBMButton = mBookmarksWidget.FindWidget(cAccountLinkingBM) as UISelectiveTweenButton;
		if (lBMButton == null)
			return false;

		mCurrentSelection = lBMButton;
		return true;
	}
	
	private void ExternalSiteMapCallback(List<string> siteNames)
	{
		// A site list containing GameSettings.WkSiteMap means the account is already linked, so
		// the success view replaces the input form.
		if (siteNames.Contains(GameSettings.WkSiteMap))
		{
			EventReceiver.TriggerEvent( "ShowLinkingInput", false );
			EventReceiver.TriggerEvent( "ShowLinkingSuccess", true );
		}
		else
		{
			EventReceiver.TriggerEvent( "ShowLinkingInput", true );
			EventReceiver.TriggerEvent( "ShowLinkingSuccess", false );
		}
		
		mUpdatedUI = true;
	}
	
	public override void OnJournalToggled(bool toggle)
	{
		base.OnJournalToggled(toggle);
		if (toggle)
		{
            if (mLinkAccounts == null)
            {
                mLinkAccounts = new EventDelegate();
                mLinkAccounts.eventName = "LinkAccounts: Click";
                mLinkAccounts.callback = OnLinkAccountsPressed;
                EventReceiver.RegisterEvent(mLinkAccounts);
            }
		}
		else
		{
            // Closing the journal unregisters the handler and clears the field, so the next
            // opening registers a fresh delegate.
            if (mLinkAccounts != null)
            {
                EventReceiver.UnregisterEvent(mLinkAccounts);
                mLinkAccounts = null;
            }
		}
	}

	public override void OnTabSelected()
	{
		base.OnTabSelected();

        if (!mUpdatedUI)
        {
            JournalAccountLinkingServices.Instance.GetExternalSiteMap(ExternalSiteMapCallback);
        }
	}
	
    void OnLinkAccountsPressed(object param)
    {
		if (mRootWidget != null)
		{
			UIEditableArea lUserNameWidget = mRootWidget.FindWidget(cUserNameText) as UIEditableArea;
			UIPasswordInput lPasswordWidget = mRootWidget.FindWidget(cPasswordText) as UIPasswordInput;
			if (lUserNameWidget != null && lPasswordWidget != null)
			{
				// The button is disabled before the request starts, so further clicks cannot start
				// a second request meanwhile.
				EventReceiver.TriggerEvent( "LinkButtonDisabled", null );
				
				// The object and its component are reused when already present, so repeated clicks
				// do not create duplicates.
				GameObject lObject = GameObject.Find("WKLinkButton");
				if (null == lObject)
				{
					lObject = new GameObject("WKLinkButton");	
				}
				// create Component
				WKLinkCommunication lWKComponent = lObject.GetComponent<WKLinkCommunication>();
				if( null == lWKComponent )
				{
					lWKComponent = lObject.AddComponent<WKLinkCommunication>();
				}			
				lWKComponent.StartCommunication(string.Empty, lUserNameWidget.text, lPasswordWidget.text);
			}
			else
			{
				UnityEngine.Debug.LogError("Journal account linking - user name or password widget not found");
			}
		}
		else
		{
			UnityEngine.Debug.LogError("Journal account linking - root widget not found");
		}
    }
}
