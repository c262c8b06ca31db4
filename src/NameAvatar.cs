/*
 * Runs an avatar-naming dialog whose widgets are driven through named events: it fills the input,
 * offers a server-supplied random name, and checks a typed name locally and then on the server.
 * Registered click handlers are kept so CloseDialogue can remove them. Once the server accepts a
 * name, the dialog hides itself and passes the name to the OnClose callback.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
public class NameAvatar
{
    /// <summary>
    /// Receives the accepted name and the onCloseData object given to the constructor.
    /// </summary>
    public delegate void OnClose(string avatarName, object callData);
    /// <summary>
    /// Prefix of the event that shows and hides the UI, for example source + "ShowNameZing".
    /// </summary>
    private string mSource;
    private UIEditableArea mAvatarNameInput;
    private OnClose mOnClose;
    private object mOnCloseData;

    private string mAvatarName = string.Empty;
    private List<EventDelegate> mEventDelegates = new List<EventDelegate>();

    public NameAvatar(string rootWidget, string source, OnClose onClose, object onCloseData)
    {
        // mOnClose is later called without a null check, so a null callback leaves the object
        // inert: no handlers are registered and no UI is shown.
        if (onClose != null)
        {
            // Keep track of who we are
            mSource = source;

            // Set up callback for completion
            mOnClose = onClose;
            mOnCloseData = onCloseData;

            // Find UI widgets
            UIWidget root = UIManager.Instance.root.FindWidget(rootWidget);
            if (root != null)
            {
                // Find name input field
                mAvatarNameInput = root.FindWidget("NameInput") as UIEditableArea;
                if (mAvatarNameInput != null)
                {
                    // mAvatarName is still empty here, so this clears the input; the oldName
                    // overload fills it in afterwards.
                    mAvatarNameInput.text = mAvatarName;
                }
                else
                {
                    Debugger.LogError("NameAvatar: Avatar name input field is missing");
                }

                // Clear error text on startup
                EventReceiver.TriggerEvent("ErrorMessageText", string.Empty);
            }
            else
            {
                Debugger.LogError("NameAvatar: World shop root not found");
            }

            // Set up event handlers
            AddEventDelegate("RandomButtonPressed", OnRandomButtonPressed);
            AddEventDelegate("NameButtonPressed", OnNameButtonPressed);

            // Show naming UI
            EventReceiver.TriggerEvent(mSource + "ShowNameZing", true);
        }
        else
        {
            Debugger.LogError("NameAvatar: Invalid callback function");
        }
    }

    public NameAvatar(string rootWidget, string source, OnClose onClose, object onCloseData, string oldName)
        : this(rootWidget, source, onClose, onCloseData)
    {
        // Runs after the chained constructor. If onClose was null, the input was never found, so
        // only the field is set.
        mAvatarName = oldName;
        if (mAvatarNameInput != null)
        {
            mAvatarNameInput.text = mAvatarName;
        }
    }

    public void CloseDialogue()
    {
        // Unregister event handlers
        foreach (EventDelegate e in mEventDelegates)
        {
            EventReceiver.UnregisterEvent(e);
        }
        mEventDelegates.Clear();

        // Hide naming UI
        EventReceiver.TriggerEvent(mSource + "ShowNameZing", false);
    }

    private void OnRandomButtonPressed(object param)
    {
        // Requests one name of kind "second_name"; null is passed for the error handler.
        ClientManager.Instance.UserServiceCall(GSFUserMessageTypes.GET_RANDOM_NAMES, new GSFGetRandomNamesSvc.GSFRequest(1, "second_name"), RandomNameHandler, null, 1);
    }

    private void RandomNameHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRandomNamesSvc.GSFResponse resp = (GSFGetRandomNamesSvc.GSFResponse)response.Body;

        // A missing or empty name list leaves the current text unchanged.
        if (mAvatarNameInput != null && resp.names != null && resp.names.Count > 0)
        {
            mAvatarNameInput.text = resp.names[0];
        }
    }

    private void OnNameButtonPressed(object param)
    {
        if (mAvatarNameInput != null)
        {
            // Captured before validation, so mOnClose later receives this text even if the field
            // is edited while the request is pending.
            mAvatarName = mAvatarNameInput.text;

            // ASCII letters only, 1 to 16 of them: "Zed" passes, while "Zed2", an empty string or
            // 17 letters fail.
            if(Regex.IsMatch(mAvatarName, "^[a-zA-Z]{1,16}$"))
            {
                ClientManager.Instance.UserServiceCall(GSFUserMessageTypes.VALIDATE_NAME, new GSFValidateNameSvc.GSFRequest(mAvatarName), ValidateNameHandler, ValidateNameErrorHandler, 1);
            }
            else
            {
                DisplayError("LOC_WorldShop_InvalidZingName");
            }
        }
    }

    private void ValidateNameHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFValidateNameSvc.GSFResponse resp = (GSFValidateNameSvc.GSFResponse)response.Body;

        // An empty filterName means the server accepted the name.
        if (String.IsNullOrEmpty(resp.filterName))
        {
            CloseDialogue();
            mOnClose(mAvatarName, mOnCloseData);
        }
        else
        {
            DisplayError("LOC_WorldShop_InappropriateZingName");
        }
    }

    private void ValidateNameErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        DisplayError("LOC_WorldShop_ZingNameError");
    }

    private void AddEventDelegate(string eventName, EventDelegate.EvntDelegate eventHandler)
    {
        EventDelegate e = new EventDelegate();
        // Example: "NameButtonPressed" registers as "NameButtonPressed: Click".
        e.eventName = eventName + ": Click";
        e.callback = eventHandler;
        EventReceiver.RegisterEvent(e);

        mEventDelegates.Add(e);
    }

    private void DisplayError(string errorKey)
    {
        EventReceiver.TriggerEvent("ErrorMessageText", Localization.Instance.Get(errorKey));
    }
}
