/*
 * Drives a registration form: each field is checked locally when it loses focus or gets Return,
 * and a click submits the whole form. The name check goes on to two server calls in a row, a word
 * check and then an availability check. A submit waits for them, then checks the password, its
 * confirmation, the email and its confirmation in that order through ContinueValidation. The
 * shared mValidData and mErrorMessage carry each check's verdict and message to the next step.
 * mRegistrationStatus gathers a bit per passed check plus the checkbox to enable the register
 * button. When every check passes, the player is registered on the server, then logged in after a
 * timed approval display, and the form is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

/// <summary>
/// Relies on the inherited parentFrame holding widgets named Name Input, Password Input, Confirm
/// Password Input, Email Input and Confirm Email Input; each is looked up by name on first use and
/// cached.
/// </summary>
public class USRegisterPlayer : USFrameAwareScript
{ 

    // Error msgs for name & password requirements
    private const string cEmptyUserName = "Please create a username.";
    /// <summary>
    /// Each message is copied into mErrorMessage by the check that fails, then shown through that
    /// field's error-text event or by DisplayError.
    /// </summary>
    private const string cBadUserName = "Letters and numbers only. Please do not use spaces or special characters.";
    private const string cNoLettersInUserName = "Please put at least one letter in your username.";
    private const string cBadWordsUserName = "Sorry, this username has a word in it that can't be used.";
    private const string cUsedUserName = "This username is taken. Please try again.";
    private const string cUserNameTooShort = "This username is too short.";
    private const string cUserNameTooLong = "This username is too long.";
    private const string cBadPassword = "Please create a password. No spaces.";
    private const string cPasswordTooShort = "This password is too short.";
    private const string cPasswordTooLong = "This password is too long.";
    private const string cPasswordMismatch = "Whoops!  These passwords do not match.";
    private const string cBadEmail = "This doesn't look like an email address. Please try again.";
    private const string cEmailMismatch = "Whoops!  These email addresses do not match.";



    /// <summary>
    /// Bit flags for mRegistrationStatus; AllValid is all six bits, 0x3F, and the register button
    /// is enabled only when the mask equals it.
    /// </summary>
    private enum RegistrationStatus : uint
    {
        None                        = 0,
        ValidName                   = (1 << 0),
        ValidPassword               = (1 << 1),
        ValidPasswordConfirmation   = (1 << 2),
        ValidEmail                  = (1 << 3),
        ValidEmailConfirmation      = (1 << 4),
        CheckedConfirmation         = (1 << 5),
        AllValid                    = (ValidName | ValidPassword | ValidPasswordConfirmation | ValidEmail | ValidEmailConfirmation | CheckedConfirmation)
    }

    /// <summary>
    /// Verdict of the latest check; ContinueValidation reads it right after each check it runs, so
    /// each check sets it before returning.
    /// </summary>
    private bool                                            mValidData              = false;
    /// <summary>
    /// True from the start of a name check until its local failure or its server callback chain
    /// ends; it keeps name checks from overlapping.
    /// </summary>
    private bool                                            mValidatingName         = false;
    /// <summary>
    /// Set when a submit arrives during a pending name check, so that check's callbacks go on to
    /// ContinueValidation; cleared there.
    /// </summary>
    private bool                                            mSubmitWaiting          = false;
    /// <summary>
    /// Message of the most recent failed check, shared by all fields.
    /// </summary>
    private string                                          mErrorMessage           = string.Empty;
    /// <summary>
    /// The parent frame, used to find the input widgets and destroyed after login.
    /// </summary>
    private UIWidget                                        mRoot                   = null;
    /// <summary>
    /// Input widgets, each found by name on its first validation and cached; null until then.
    /// </summary>
    private UIEditableArea                                  mNameInput              = null;
    private UIEditableArea                                  mEmailInput             = null;
    private UIEditableArea                                  mConfirmEmailInput      = null;
    private UIInterchangablePasswordInput                   mPasswordInput          = null;
    private UIInterchangablePasswordInput                   mConfirmPasswordInput   = null;
    /// <summary>
    /// OR of RegistrationStatus bits; in this class it only ever gains bits.
    /// </summary>
    private uint                                            mRegistrationStatus     = (uint)RegistrationStatus.None;
    /// <summary>
    /// Delegates registered with EventReceiver, kept so OnDestroy can unregister them.
    /// </summary>
    private List<EventDelegate>                             mEventDelegates         = new List<EventDelegate>();


    //---------------------------------------------
    //
    // USScript overrides...
    //
    //---------------------------------------------
    public override void OnInit()
    {
        // The validators look up their fields under this frame, so they depend on OnInit having
        // run.
        mRoot = parentFrame;

        // Handle name input changes
        AddEventDelegate("NameEntered: NoFocus", ValidateName);
        AddEventDelegate("NameEntered: Return", ValidateName);
        // Handle password input changes
        AddEventDelegate("PasswordEntered: NoFocus", ValidatePassword);
        AddEventDelegate("PasswordEntered: Return", ValidatePassword);
        // Handle password confirmation input changes
        AddEventDelegate("ConfirmPasswordEntered: NoFocus", ValidateConfirmPassword);
        AddEventDelegate("ConfirmPasswordEntered: Return", ValidateConfirmPassword);
        // Handle email input changes
        AddEventDelegate("EmailEntered: NoFocus", ValidateEmail);
        AddEventDelegate("EmailEntered: Return", ValidateEmail);
        // Handle email confirmation input changes
        AddEventDelegate("ConfirmEmailEntered: NoFocus", ValidateConfirmEmail);
        AddEventDelegate("ConfirmEmailEntered: Return", ValidateConfirmEmail);
        // Handle checkbox state change
        AddEventDelegate("CheckBoxClicked: Click", CheckBoxHandler);
        AddEventDelegate("CheckBoxClicked: Return", CheckBoxHandler);
    }


    /// <summary>
    /// Unregisters everything AddEventDelegate registered, then empties the list so a second call
    /// does nothing.
    /// </summary>
    public override void OnDestroy()
    {
        // Remove any registered event delegate data
        foreach (EventDelegate ed in mEventDelegates)
        {
            EventReceiver.UnregisterEvent(ed);
        }
        mEventDelegates.Clear();
    }


    /// <summary>
    /// Registers eventHandler for eventName unless a delegate with that name is already in
    /// mEventDelegates; the scan runs from the end and stops at the first match. A later call with
    /// the same name but another handler is dropped, so the first handler stays.
    /// </summary>
    private void AddEventDelegate(string eventName, EventDelegate.EvntDelegate eventHandler)
    {
        bool bFoundEvent = false;
        for (int i = mEventDelegates.Count - 1; i >= 0 && bFoundEvent == false; i--)
        {
            if (mEventDelegates[i].eventName == eventName)
            { 
                bFoundEvent = true;
            }
        }
        if (bFoundEvent == false)
        {
            EventDelegate ed = new EventDelegate();
            ed.eventName = eventName;
            ed.callback = eventHandler;
            EventReceiver.RegisterEvent(ed);
            mEventDelegates.Add(ed);
        }
    }


    /// <summary>
    /// Submit: blocks the fields, then starts the name check with this as param, which marks the
    /// chain as a submit so it ends in ContinueValidation.
    /// </summary>
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        // Stop all user input...
        BlockInput(true);

        // Begin data validation...
        ValidateName(this);
    }


    /// <summary>
    /// Second half of a submit, entered from the name check's callbacks or its local failure. It
    /// checks the remaining fields one at a time and stops at the first failure, unblocking input
    /// and showing that check's message in a dialog. Passing this to the confirmation checks makes
    /// them compare with the first field and show feedback even when empty.
    /// </summary>
    private void ContinueValidation()
    {
        // Cleared first, so a later field edit does not resume a submit that is already being
        // handled.
        mSubmitWaiting = false;
        // Data validation was trigger via IrZing, continue checking rest of data
        
        if (!mValidData)
        {
            // Name failed validation, stop and display error
            BlockInput(false);
            DisplayError(mErrorMessage);
            return;
        }

        // Check all valid data
        ValidatePassword(this);
        if (!mValidData)
        {
            // Password failed validation, stop and display error
            BlockInput(false);
            DisplayError(mErrorMessage);
            return;
        }

        ValidateConfirmPassword(this);
        if (!mValidData)
        {
            // Password confirmation failed validation, stop and display error
            BlockInput(false);
            DisplayError(mErrorMessage);
            return;
        }

        ValidateEmail(null);
        if (!mValidData)
        {
            // Email failed validation, stop and display error
            BlockInput(false);
            DisplayError(mErrorMessage);
            return;
        }
        ValidateConfirmEmail(this);
        if (!mValidData)
        {
            // Email confirmation failed validation, stop and display error
            BlockInput(false);
            DisplayError(mErrorMessage);
            return;
        }

        // We're good with the name and password data, continue with registration
        // Continue with registration...
        EventReceiver.TriggerEvent("RegisterButtonDisabled");
        // Swap the form for the approval view while the server call runs; RegisterPlayerHandler
        // swaps back on failure.
        EventReceiver.TriggerEvent("ShowApproval", true);
        EventReceiver.TriggerEvent("ShowRegistration", false);
        NotificationService<bool>.Notify("AnimateString", true);
        // Name, password and email are read through GetInput; RegisterPlayerHandler receives the
        // result.
        IntroServiceCallManager.Instance.RegisterPlayer(GetInput(mNameInput), GetInput(mPasswordInput), GetInput(mEmailInput), RegisterPlayerHandler);
    }

    //---------------------------------------------
    //
    // Validation...
    //
    //---------------------------------------------
    private void ValidateName(object param)
    {
        // While a server check of the name is pending, every further call returns at once. A
        // submit among them waits, and the pending check's callbacks resume it.
        if (mValidatingName)
        {
            if (param != null)
            {
                mSubmitWaiting = true;
            }
            return;
        }

        // Set before any work so that a further call, such as ValidateName(null) from
        // ValidatePassword, returns at once instead of starting a second server check.
        mValidatingName = true;

        // Check name field
        if (mNameInput == null)
        {
            // First use: find and cache the widget; if it is missing, the check fails and an error
            // is logged.
            mNameInput = mRoot.FindWidget("Name Input") as UIEditableArea;
            if (mNameInput == null)
            {
                mValidData = false;
                Debug.LogError("USRegisterPlayer: Name input not found");
            }
        }
        if (mNameInput != null)
        {
            string name = GetInput(mNameInput);
            // Local rules first; only a name that passes them goes to the server, with param
            // passed through so the callbacks know whether this is a submit.
            mValidData = ValidName(name);
            if (mValidData)
            {
                IntroServiceCallManager.Instance.ValidateName(GetInput(mNameInput), ValidateNameHandler, param);
            }
            else
            {
                EventReceiver.TriggerEvent("ShowNameCorrect", false);
                // The wrong mark is hidden when the name is empty, so an empty field shows no
                // error icon.
                EventReceiver.TriggerEvent("ShowNameWrong", !string.IsNullOrEmpty(name));
                EventReceiver.TriggerEvent("NameErrorText", mErrorMessage);
                // The chain ends here, so release the guard before resuming a submit.
                mValidatingName = false;
                if (param != null)
                {
                    ContinueValidation();
                }
            }
        }
    }


    /// <summary>
    /// Returns true for 5 to 15 ASCII letters and digits with at least one letter; otherwise it
    /// sets mErrorMessage. The branches run in order, so length errors come first: "ab" is too
    /// short, "12345" has no letters, and "ab_cd" has a bad character.
    /// </summary>
    private bool ValidName(string name)
    {
        bool valid = false;
        int nameLen = name.Length;

        if (nameLen == 0)
        {
            mErrorMessage = cEmptyUserName;
        }
        else if (nameLen < 5)
        {
            mErrorMessage = cUserNameTooShort;
        }
        else if (nameLen > 15)
        {
            mErrorMessage = cUserNameTooLong;
        }
        else if (!Regex.IsMatch(name, "^[a-zA-Z0-9]*[a-zA-Z][a-zA-Z0-9]*$"))
        {
            // has to have digits, must have at least one character
            if (Regex.IsMatch(name, "^[0-9]*$"))
            {
                mErrorMessage = cNoLettersInUserName;
            }
            else
            {
                mErrorMessage = cBadUserName;
            }
        }
        else
        {
            valid = true;
        }
        return valid;
    }


    /// <summary>
    /// Checks the password field with ValidPassword, updates its marks and error text, and sets the
    /// status bit on success. With a null param, a valid password also starts a name check through
    /// ValidateName(null), which returns at once if one is pending.
    /// </summary>
    private void ValidatePassword(object param)
    {
        // Check the password and confirmation fields
        if (mPasswordInput == null)
        {
            mPasswordInput = mRoot.FindWidget("Password Input") as UIInterchangablePasswordInput;
            if (mPasswordInput == null)
            {
                mValidData = false;
                Debug.LogError("USRegisterPlayer: Password input not found");
            }
        }
        if (mPasswordInput != null)
        {
            string password = GetInput(mPasswordInput);
            mValidData = ValidPassword(password);

            // Update GUI feedback
            EventReceiver.TriggerEvent("ShowPasswordCorrect", mValidData && !string.IsNullOrEmpty(password));
            // Neither mark is shown while the field is empty.
            EventReceiver.TriggerEvent("ShowPasswordWrong", !mValidData && !string.IsNullOrEmpty(password));
            EventReceiver.TriggerEvent("PasswordErrorText", mErrorMessage);
            if (mValidData)
            {
                UpdateStatus(RegistrationStatus.ValidPassword);
                //  Fix for 40597. Clicking on the Form after resolving the error was not marking the text correctly.
                //  This is because we were calling ValidationPassword from the PasswordEntered:Click event and not 
                //  the PasswordEntered:NoFocus event. Verify we are not in this condition and call ValidateName only
                //  if the param is empty.
                if (param == null)
                {
                    ValidateName(null);
                }
            }
        }

    }


    /// <summary>
    /// Checks the confirmation with the password rules, then compares it with the password field.
    /// With a null param, the comparison runs only if the confirmation itself passes, so a rule
    /// error shows first. With a non-null param, as from ContinueValidation, the comparison always
    /// runs, a mismatch message replaces the rule message, and a mark is shown even for an empty
    /// field.
    /// </summary>
    private void ValidateConfirmPassword(object param)
    {
        // Check the password and confirmation fields
        if (mConfirmPasswordInput == null)
        {
            mConfirmPasswordInput = mRoot.FindWidget("Confirm Password Input") as UIInterchangablePasswordInput;
            if (mConfirmPasswordInput == null)
            {
                mValidData = false;
                Debug.LogError("USRegisterPlayer: Confirm password input not found");
            }
        }
        if (mConfirmPasswordInput != null)
        {
            string confirmPassword = GetInput(mConfirmPasswordInput);
            mValidData = ValidPassword(confirmPassword);
            if (mValidData || param != null)
            {
                // Make sure confirmation password matches password
                if (mPasswordInput != null)
                {
                    // Only reached once the password widget is cached; before that, no comparison
                    // is made.
                    string password = GetInput(mPasswordInput);
                    if (password != confirmPassword)
                    {
                        mErrorMessage = cPasswordMismatch;
                        mValidData = false;
                    }
                }
            }
            
            // Update GUI feedback
            EventReceiver.TriggerEvent("ShowConfirmPasswordCorrect", mValidData && (param != null || !string.IsNullOrEmpty(confirmPassword)));
            EventReceiver.TriggerEvent("ShowConfirmPasswordWrong", !mValidData && (param != null || !string.IsNullOrEmpty(confirmPassword)));
            EventReceiver.TriggerEvent("ConfirmPasswordErrorText", mErrorMessage);
            if (mValidData)
            {
                UpdateStatus(RegistrationStatus.ValidPasswordConfirmation);
                // Reports the passed confirmation to analytics.
                BIManager.Instance.SendGoogleAnalyticsIfNeeded("/reg_passwd_success");
            }
        }
    }


	/// <summary>
	/// Returns true for 6 to 20 characters with no space; otherwise it sets mErrorMessage. Empty
	/// input skips the first branch, since the length must be above 0, and lands on the
	/// bad-password message. So "" gives cBadPassword, "abc" is too short, a 21-character string is
	/// too long, and "abc def" is bad.
	/// </summary>
	private bool ValidPassword( string password )
	{
		bool valid = false;
		int passwordLen = password.Length;

		if (passwordLen > 0 && passwordLen < 6)
		{
			mErrorMessage = cPasswordTooShort;
		}
		else if (passwordLen > 20)
		{
			mErrorMessage = cPasswordTooLong;
		}
		else if (passwordLen == 0 || password.Contains( " " ))
		{
			mErrorMessage = cBadPassword;
		}
		else
		{
			valid = true;
		}
		return valid;
	}



    /// <summary>
    /// Checks the email field with ValidEmail, updates its marks and error text, and sets the
    /// status bit on success; param is not used.
    /// </summary>
    private void ValidateEmail(object param)
    {
        // Check the email and confirmation fields
        if (mEmailInput == null)
        {
            mEmailInput = mRoot.FindWidget("Email Input") as UIEditableArea;
            if (mEmailInput == null)
            {
                mValidData = false;
                Debug.LogError("USRegisterPlayer: E-mail input not found");
            }
        }
        if (mEmailInput != null)
        {
            string email = GetInput(mEmailInput);
            mValidData = ValidEmail(email);

            // Update GUI feedback
            EventReceiver.TriggerEvent("ShowEmailCorrect", mValidData && !string.IsNullOrEmpty(email));
            EventReceiver.TriggerEvent("ShowEmailWrong", !mValidData && !string.IsNullOrEmpty(email));
            EventReceiver.TriggerEvent("EmailErrorText", mErrorMessage);
            if (mValidData)
            {
                UpdateStatus(RegistrationStatus.ValidEmail);
            }
        }
    }


    /// <summary>
    /// Follows the ValidateConfirmPassword pattern. A null param compares with the email field only
    /// when the confirmation is itself a valid address; a non-null param always compares and shows
    /// a mark even for an empty field.
    /// </summary>
    private void ValidateConfirmEmail(object param)
    {
        // Check the email and confirmation fields
        if (mConfirmEmailInput == null)
        {
            mConfirmEmailInput = mRoot.FindWidget("Confirm Email Input") as UIEditableArea;
            if (mConfirmEmailInput == null)
            {
                mValidData = false;
                Debug.LogError("USRegisterPlayer: Confirm e-mail input not found");
            }
        }
        if (mConfirmEmailInput != null)
        {
            string confirmEmail = GetInput(mConfirmEmailInput);
            mValidData = ValidEmail(confirmEmail);
            if (mValidData || param != null)
            {
                // Make sure confirmation email matches email
                if (mEmailInput != null)
                {
                    string email = GetInput(mEmailInput);
                    if (email != confirmEmail)
                    {
                        mErrorMessage = cEmailMismatch;
                        mValidData = false;
                    }
                }
            }
            
            // Update GUI feedback
            EventReceiver.TriggerEvent("ShowConfirmEmailCorrect", mValidData && (param != null || !string.IsNullOrEmpty(confirmEmail)));
            EventReceiver.TriggerEvent("ShowConfirmEmailWrong", !mValidData && (param != null || !string.IsNullOrEmpty(confirmEmail)));
            EventReceiver.TriggerEvent("ConfirmEmailErrorText", mErrorMessage);
            if (mValidData)
            {
                UpdateStatus(RegistrationStatus.ValidEmailConfirmation);
                BIManager.Instance.SendGoogleAnalyticsIfNeeded("/reg_email_success");
            }
        }
    }


    private bool ValidEmail( string email )
    {
        bool valid = true;

        // should have the format username@domain.com
        if (!Regex.IsMatch(email, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$"))
        {
            mErrorMessage = cBadEmail;
            valid = false;
        }
        return valid;
    }


    //---------------------------------------------
    //
    // Widget handling...
    //
    //---------------------------------------------
    private string GetInput(UIInput field)
    {
        // Returns the field text only when it is drawn in black; text in any other color counts as
        // empty, so the validators treat it as no input.
        string contents = string.Empty;
        if (field != null && field.textColor == Color.black)
        {
            contents = field.text;
        }
        return contents;
    }


    /// <summary>
    /// Same rule for UILabel fields.
    /// </summary>
    private string GetInput(UILabel field)
    {
        string contents = string.Empty;
        if (field != null && field.textColor == Color.black)
        {
            contents = field.text;
        }
        return contents;
    }
    
    
    /// <summary>
    /// Adds a flag and enables the register button when all six bits are set. The test is equality,
    /// so once the mask is complete every later call sends the enable event again. For example,
    /// ticking the box after the five field checks have passed moves the mask from 0x1F to 0x3F and
    /// enables the button.
    /// </summary>
    private void UpdateStatus(RegistrationStatus statusFlag)
    {
        mRegistrationStatus |= (uint)statusFlag;
        if (mRegistrationStatus == (uint)RegistrationStatus.AllValid)
        {
            EventReceiver.TriggerEvent("RegisterButtonEnabled");
        }
    }


    //---------------------------------------------
    //
    // Handlers...
    //
    //---------------------------------------------
    private void CheckBoxHandler(object param)
    {
        // Shows the checkmark and sets its status bit; nothing here clears either, so a further
        // click leaves both set.
        EventReceiver.TriggerEvent("ShowCheckmark", true);
        UpdateStatus(RegistrationStatus.CheckedConfirmation);
        BIManager.Instance.SendGoogleAnalyticsIfNeeded("/reg_ToS");
    }


    /// <summary>
    /// First server callback. A name that passes the word check goes on to the availability check
    /// with the same param. A rejected name ends the chain with the word error, releases the guard
    /// and resumes a submit if one is pending.
    /// </summary>
    private void ValidateNameHandler(bool valid, object param)
    {
        if (valid)
        {
            IntroServiceCallManager.Instance.CheckNameAvailability(GetInput(mNameInput), GetInput(mPasswordInput), CheckNameAvailabilityHandler, param);
        }
        else
        {
            mValidData = false;
            mErrorMessage = cBadWordsUserName;
            EventReceiver.TriggerEvent("ShowNameCorrect", false);
            EventReceiver.TriggerEvent("ShowNameWrong", true);
            EventReceiver.TriggerEvent("NameErrorText", mErrorMessage);
            mValidatingName = false;

            if (param != null || mSubmitWaiting)
            {
                ContinueValidation();
            }
        }
    }


    /// <summary>
    /// Last step of the name check. It clears mValidatingName so later edits are checked again.
    /// Only a submit (non-null param, or one that waited for this check) goes on to the remaining
    /// fields.
    /// </summary>
    private void CheckNameAvailabilityHandler(bool valid, object param)
    {
        if (valid)
        {
            UpdateStatus(RegistrationStatus.ValidName);
            BIManager.Instance.SendGoogleAnalyticsIfNeeded("/reg_name_success");
        }
        else
        {
            mValidData = false;
            // On success mValidData keeps the true set by ValidName, so only the failure path
            // writes it here.
            mErrorMessage = cUsedUserName;
        }

        EventReceiver.TriggerEvent("ShowNameCorrect", valid);
        EventReceiver.TriggerEvent("ShowNameWrong", !valid);
        EventReceiver.TriggerEvent("NameErrorText", mErrorMessage);
        mValidatingName = false;

        if (param != null || mSubmitWaiting)
        {
            ContinueValidation();
        }
    }


    /// <summary>
    /// Final server callback. On success, a timeline schedules DisplayApproval at 4.0 and
    /// LogInPlayer at 5.0. On failure, it re-enables the button, restores the form, unblocks input
    /// and shows the error code in a dialog.
    /// </summary>
    private void RegisterPlayerHandler(bool successful, int errorCode)
    {
        if (successful)
        {
            BIManager.Instance.SendGoogleAnalytics("/end_intro");
            TimeLine timeline = new TimeLine("LogInPlayer");
            timeline.Add(4.0f, new TimeLineAction(DisplayApproval));
            timeline.Add(5.0f, new TimeLineAction(LogInPlayer));
            timeline.Start();

			// Click tracking for the web player only
			if( Application.isWebPlayer && !string.IsNullOrEmpty( GameSettings.clickid ) )
			{
				Application.ExternalCall("PostBack", new object[] { "http://www.satrk.com/pixel.track?ClickID=" + GameSettings.clickid});
			}
        }
        else
        {
            BIManager.Instance.SendGoogleAnalytics("/end_intro_failure/" + errorCode);
            EventReceiver.TriggerEvent("RegisterButtonEnabled");
            EventReceiver.TriggerEvent("ShowApproval", false);
            EventReceiver.TriggerEvent("ShowRegistration", true);
            NotificationService<bool>.Notify("AnimateString", false);
            // Need to reenable all input fields
            BlockInput(false);
            DisplayError("Registration failed - error code = " + errorCode);
        }
    }


    /// <summary>
    /// Timeline step: shows the stamp, hides the approval view, stops the string animation, and
    /// plays the AudioSource on the object named SFX when that object exists.
    /// </summary>
    private void DisplayApproval(TimeLineAction action)
    {
        EventReceiver.TriggerEvent("ShowApprovalStamp", true);
        EventReceiver.TriggerEvent("ShowApproval", false);
        NotificationService<bool>.Notify("AnimateString", false);
        // Get the SFX audio source
        GameObject sfxObject = GameObject.Find("SFX");
        if (sfxObject != null)
        {
            AudioSource sourceComponent = sfxObject.GetComponent<AudioSource>();
            sourceComponent.Play();
        }
    }


    /// <summary>
    /// Last timeline step: logs in with the name and password fields plus GameSettings.Token, then
    /// hides and destroys the form, so mRoot is not used after this.
    /// </summary>
    private void LogInPlayer(TimeLineAction action)
    {
        // We need to set a flag so the Zone handler knows not to display services until we arrive
        // at the intro or habitat zone.
        ZoneManager.Instance.fromIntro = true;

        // Log the player in...
        ClientManager.Instance.hasRegistered = true;
        // GetInput reads the widgets again, so the values are those still shown in black at this
        // moment.
        ClientManager.Instance.Login(GetInput(mNameInput), GetInput(mPasswordInput), GameSettings.Token);

        // Kill off the dialog
        mRoot.visible = false;
        mRoot.DestroySelf();
    }


    /// <summary>
    /// Sets eventHandling on the inputs to 0 while blocked and 3 when unblocked. The name and both
    /// password fields change only when GameSettings lacks a username or a password; the email
    /// fields change in every case. Expects all five widgets to be cached already.
    /// </summary>
    private void BlockInput(bool block)
    {
        uint blockValue = block ? 0x0 : (uint)3;

        // If we have an existing login, make the name, password and confirm password inputs immutable
        if (string.IsNullOrEmpty(GameSettings.username) || string.IsNullOrEmpty(GameSettings.password))
        {
            mNameInput.eventHandling = blockValue;
            mPasswordInput.eventHandling = blockValue;
            mConfirmPasswordInput.eventHandling = blockValue;
        }

        // Always allow change to email fields
        mEmailInput.eventHandling = blockValue;
        mConfirmEmailInput.eventHandling = blockValue;
    }


    /// <summary>
    /// Opens a warning dialog titled Error with the given message.
    /// </summary>
    private void DisplayError(string message)
    {
        MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Error", message);
    }


}
