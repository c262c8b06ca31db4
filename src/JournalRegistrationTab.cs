/*
 * Runs a two-page journal tab for registering a new Zing: the first page takes a secret code and a
 * captcha answer, and the second page names the new Zing. The constructor's init methods look
 * widgets up by the names in Layout and attach click and key listeners, and OnTabSelected fetches
 * a captcha, sets up a shared camera object and resets both pages. The continue button starts a
 * chain of asynchronous service calls: the captcha is checked first, and only a passing captcha
 * sends the secret code. That result closes the journal, shows an error, or asks for block status
 * and may lock the page. On the naming page the name is checked locally before the rename request,
 * and a successful rename updates the cached avatar and moves to the Profile tab.
 */
using System;
using UnityEngine;

internal class JournalRegistrationTab : JournalTab
{
	/// <summary>
	/// Widget names used with FindWidget. Several share one string (for example "ButtonGreenRF" and
	/// "Correct Code Check"), so each lookup depends on the parent widget it is called on to reach
	/// the intended widget.
	/// </summary>
	private class  Layout{

		// section names
		public const string SectionNameNewZing = "NameNewPet";
		public const string SectionRegistration = "Register";
		
		// bookmarks
		public const string BMRegistration = "RegisterBtn";

		//captcha
		public const string RefreshBtn = "ButtonGreenRF";
		public const string Captcha = "Captcha";
		public const string CaptchaImage = "Captcha Image";
		public const string CaptchaEntry = "Captcha Input Field";
		public const string CaptchaCode = "Captcha Code";
		public const string CaptchaText = "CaptchCodeText";
		public const string CaptchaTexture = "Captcha Texture";
		public const string CaptchaTextureBg = "ZingInfoPanel";

		//zing Input area
		public const string CodeEntry = "SecretCode";
		public const string CodeText = "YourSecretCode";
		public const string RegText1 = "Reg Text 1";
		public const string CaptchWindow = "Captcha Texture";

		// layout objects
		public const string RegisterContent = "RegPart1";
		public const string RegistrationPageContinueBtnContainerName = "SubmitBtn";
		public const string RegistrationPageContinueBtnName = "ButtonGreenRF";
		public const string RegistrationPageContinueBtnTextName = "BtnText";
		public const string RegistrationPageZingWindowPlaceholderName = "Zing Placeholder";
		public const string NameZingPageZingWindowPlaceholderNameMask = "CapchaMask";
		public const string RegistrationPageSecretCodeInputFieldName = "SecretCode";
		public const string RegistrationPageSecretCodeCheckCorrectName = "Correct Code Check";
		public const string RegistrationPageSecretCodeCheckIncorrectName = "Incorrect Code X";
		public const string RegistrationPageCaptchaCodeCheckCorrectName = "Correct Code Check";
		public const string RegistrationPageCaptchaCodeCheckIncorrectName = "Incorrect Code X";

		public const string RenameZingButton = "ButtonGreenRF";
		public const string FinishRegistrationButton = "Purchase Zing Button";
		public const string ZingName = "ZingName";
		public const string ZingImage = "Zing Placeholder";
		
		public const string NameZingPageInputFieldName = "SecretCode";
		public const string NameZingPageInputFieldTextName = "NewName";
		public const string NameZingPageContinueBtnContainerName = "RefreshBTN";
		public const string NameZingPageContinueBtnTextName = "Continue Button Text";
		public const string NameZingPageZingWindowName = "PetWindowActive";
		public const string NameZingPageZingWindowPlaceholderName = "Zing Placeholder";
		public const string NameZingPageInputNameCheckCorrectName = "Correct Code Check";
		public const string NameZingPageInputNameCheckIncorrectName = "Incorrect Code X";

		public const int CaptchaWidth = 186;
		public const int CaptchaHeight = 60;

		public const string RegisterationFirstPage = "RegPart1";
		public const string RegisterationSecondPage = "RegPart2";
		public const string NameZingPageContinueBtnName = "ButtonGreenRF";
		public const string FPSubmitBtn = "SubmitBtn";
		public const string FPSubmitBtnText = "BtnText";
		public const string Avatar = "AvatarPHBig";

	}

	/// <summary>
	/// Name length limit enforced by RenameZing. OnKeyDelegate uses the same value to show the
	/// incorrect mark while the user is still typing.
	/// </summary>
	private const int mMaxZingNameCharacterCount = 16;	

	// pages
	protected UIWidget		mRegistrationPage;
	
	/// <summary>
	/// Correct and incorrect marks beside the secret code field, found inside the CodeEntry
	/// container.
	/// </summary>
	protected UIButton mSecretCodeCheckCorrectButton;
	protected UIButton mSecretCodeCheckIncorrectButton;
	/// <summary>
	/// Marks beside the captcha field, found inside the CaptchaEntry container under the same names
	/// as the secret code marks.
	/// </summary>
	protected UIButton mCaptchaCodeCheckCorrectButton;
	protected UIButton mCaptchaCodeCheckIncorrectButton;

	protected UIWidget		mRegisterationFirstPage;
	protected UIWidget		mRegisterationSecondPage;

	protected UIButton		mNameZingContinueButton;

	//nameNewZingPage
	protected UIButton mZingInputNameCorrectButton;
	protected UIButton mZingInputNameIncorrectButton;

	// buttons

	protected UIButton		mRenameBtn;
	protected UIButton		mContinueBtn;
	protected UIButton		mNewCaptchaButton;

	//zingAssignment
	protected UIEditableArea		mCodeInput;
	/// <summary>
	/// Captcha answer field. It is cleared whenever a new captcha image loads, so an old answer is
	/// never sent with a new image.
	/// </summary>
	protected UIInput		mCaptchaInput;
	protected UIInput		mZingNameInput;

	//nameNewZingPage
	protected UIWidget		mZingImageWindow;
	protected UnityEngine.RenderTexture mZingPlaceholder;
	
	protected UIWidget		mCaptchaCode;

	/// <summary>
	/// Holds the most recent captcha image; each captcha response replaces it with a new texture.
	/// </summary>
	protected UnityEngine.Texture2D captchaTexture;

	/// <summary>
	/// Set to true by BlockRegistration once the server reports that registration is blocked.
	/// </summary>
	protected bool mBlockRegistration = false;

	// Camera
	private USJournalRegistrationCamera		ujr;
    /// <summary>
    /// Static, so one camera object is shared by every instance of this tab. OnTabSelected creates
    /// it on first use and marks it DontDestroyOnLoad, so it survives scene loads.
    /// </summary>
    public static UnityEngine.GameObject mRegistrationObj = null;

	/// <summary>
	/// Order matters: InitRegistrationPage sets mRegisterationSecondPage, and InitNameNewZingPage
	/// reuses it, searching mRootWidget.parent only when it is still null.
	/// </summary>
	public JournalRegistrationTab(UIWidget pJournalRoot) : base (pJournalRoot, "Register")
	{

		InitBookmarks();
		InitRegistrationPage();
		InitNameNewZingPage();

		mCurrentPage = -1;
		totalPages = 1;
	}

	/// <summary>
	/// Hides the naming page only while it is showing; the first page's visibility is left
	/// unchanged.
	/// </summary>
	public void Cancel()
	{
		if (RegistrationInProgress)
		{
			mRegisterationSecondPage.visible = false;
		}
	}

	/// <summary>
	/// Tri-state display for the secret code marks: null hides both, true shows only the correct
	/// mark, false shows only the incorrect one. Does nothing unless both marks were found during
	/// setup.
	/// </summary>
	protected void ShowSecretCodeCorrectAndIncorrectButton(bool? b)
	{
		if (mSecretCodeCheckCorrectButton == null || mSecretCodeCheckIncorrectButton == null)
			return;

		if (b == null)
		{
			mSecretCodeCheckCorrectButton.visible = false;
			mSecretCodeCheckIncorrectButton.visible = false;
		}
		else
		{
			bool val = b.Value;
			if (val)
			{
				mSecretCodeCheckCorrectButton.visible = true;
				mSecretCodeCheckIncorrectButton.visible = false;
			}
			else
			{
				mSecretCodeCheckCorrectButton.visible = false;
				mSecretCodeCheckIncorrectButton.visible = true;
			}
		}
	}
	
	/// <summary>
	/// Same tri-state convention as ShowSecretCodeCorrectAndIncorrectButton, applied to the captcha
	/// marks.
	/// </summary>
	protected void ShowCaptchaCodeCorrectAndIncorrectButton(bool? b)
	{
		if (mCaptchaCodeCheckCorrectButton == null || mCaptchaCodeCheckIncorrectButton == null)
			return;

		if (b == null)
		{
			mCaptchaCodeCheckCorrectButton.visible = false;
			mCaptchaCodeCheckIncorrectButton.visible = false;
		}
		else
		{
			bool val = b.Value;
			if (val)
			{
				mCaptchaCodeCheckCorrectButton.visible = true;
				mCaptchaCodeCheckIncorrectButton.visible = false;
			}
			else
			{
				mCaptchaCodeCheckCorrectButton.visible = false;
				mCaptchaCodeCheckIncorrectButton.visible = true;
			}
		}
	}
	
	/// <summary>
	/// Same tri-state convention, applied to the name field's marks on the naming page.
	/// </summary>
	protected void ShowZingNameInputCorrectAndIncorrectButton(bool? b)
	{
		if (mZingInputNameCorrectButton == null || mZingInputNameIncorrectButton == null)
			return;

		if (b == null)
		{
			mZingInputNameCorrectButton.visible = false;
			mZingInputNameIncorrectButton.visible = false;
		}
		else
		{
			bool val = b.Value;
			if (val)
			{
				mZingInputNameCorrectButton.visible = true;
				mZingInputNameIncorrectButton.visible = false;
			}
			else
			{
				mZingInputNameCorrectButton.visible = false;
				mZingInputNameIncorrectButton.visible = true;
			}
		}
	}

	/// <summary>
	/// Loads the shared skin, finds both pairs of marks on the first page, makes them display-only
	/// and starts them hidden. A missing secret code container returns early, so the captcha marks
	/// are not set up in that case.
	/// </summary>
	protected void SetupCorrectAndIncorrectButtonForRegistrationPage()
	{
		UISkin skin = UIManager.Instance.GetSkin("UI/Skins/Main_Texture2.txt");
		if (skin == null)
		{
			Debug.LogError("Failed to get skin");
			return;
		}

		UIWidget zingAssignment = mRegisterationFirstPage.FindWidget(Layout.CodeEntry);
		if (zingAssignment != null)
		{
			mSecretCodeCheckCorrectButton = zingAssignment.FindWidget(Layout.RegistrationPageSecretCodeCheckCorrectName) as UIButton;
			mSecretCodeCheckIncorrectButton = zingAssignment.FindWidget(Layout.RegistrationPageSecretCodeCheckIncorrectName) as UIButton;

			if (mSecretCodeCheckCorrectButton != null && mSecretCodeCheckIncorrectButton != null)
			{
				mSecretCodeCheckCorrectButton.skin = skin;
				// EventHandling.None is also used elsewhere to disable the refresh button, so here
				// it keeps the marks from reacting to clicks.
				mSecretCodeCheckCorrectButton.eventHandling = (uint)UIWidget.EventHandling.None;
				mSecretCodeCheckIncorrectButton.skin = skin;
				mSecretCodeCheckIncorrectButton.eventHandling = (uint)UIWidget.EventHandling.None;
			}

			ShowSecretCodeCorrectAndIncorrectButton(null);
		}
		else
		{
			Debug.LogError("Layout.RegistrationPageSecretCodeInputFieldName not found");
			return;
		}
		
		var captchaWidget = mRegisterationFirstPage.FindWidget(Layout.CaptchaEntry);
		if (captchaWidget != null)
		{
			mCaptchaCodeCheckCorrectButton = captchaWidget.FindWidget(Layout.RegistrationPageCaptchaCodeCheckCorrectName) as UIButton;
			mCaptchaCodeCheckIncorrectButton = captchaWidget.FindWidget(Layout.RegistrationPageCaptchaCodeCheckIncorrectName) as UIButton;
			
			if (mCaptchaCodeCheckCorrectButton != null && mCaptchaCodeCheckIncorrectButton != null)
			{
				mCaptchaCodeCheckCorrectButton.skin = skin;
				mCaptchaCodeCheckCorrectButton.eventHandling = (uint)UIWidget.EventHandling.None;
				mCaptchaCodeCheckIncorrectButton.skin = skin;
				mCaptchaCodeCheckIncorrectButton.eventHandling = (uint)UIWidget.EventHandling.None;
			}

			ShowCaptchaCodeCorrectAndIncorrectButton(null);
		}
		else
		{
			Debug.LogError("Layout.CaptchaEntry not found");
			return;
		}
	}

	/// <summary>
	/// Second-page counterpart of the registration-page setup; the name field's marks are hidden
	/// only when both were found.
	/// </summary>
	protected void SetupCorrectAndIncorrectButtonForZingNamePage()
	{
		if (mRegisterationSecondPage == null)
			return;
		
		UIWidget zingAssignmentSecondPage = mRegisterationSecondPage.FindWidget(Layout.NameZingPageInputFieldName);
		
		if (zingAssignmentSecondPage == null)
		{
			Debug.LogError("Layout.NameZingPageInputFieldName not found");
			return;
		}
		
		UISkin skin = UIManager.Instance.GetSkin("UI/Skins/Main_Texture2.txt");
		if (skin == null)
		{
			Debug.LogError("Failed to get skin");
			return;
		}
		
		mZingInputNameCorrectButton = zingAssignmentSecondPage.FindWidget(Layout.NameZingPageInputNameCheckCorrectName) as UIButton;
		mZingInputNameIncorrectButton = zingAssignmentSecondPage.FindWidget(Layout.NameZingPageInputNameCheckIncorrectName) as UIButton;
		
		if (mZingInputNameCorrectButton != null && mZingInputNameIncorrectButton != null)
		{
			mZingInputNameCorrectButton.skin = skin;
			mZingInputNameCorrectButton.eventHandling = (uint)UIWidget.EventHandling.None;
			mZingInputNameIncorrectButton.skin = skin;
			mZingInputNameIncorrectButton.eventHandling = (uint)UIWidget.EventHandling.None;

			ShowZingNameInputCorrectAndIncorrectButton(null);
		}
	}
	
	/// <summary>
	/// Looks up both pages, hides the naming page, finds the code and captcha inputs and clears
	/// them, then wires the refresh and continue buttons before setting up the marks.
	/// </summary>
	protected bool InitRegistrationPage()
	{
		if (mRootWidget == null)
		{
			Debug.LogError("mRootWidget is null");
			return false;
		}

		mRegisterationFirstPage = mRootWidget.FindWidget(Layout.RegisterationFirstPage);
		mRegisterationSecondPage = mRootWidget.FindWidget(Layout.RegisterationSecondPage);
		
		if (mRegisterationSecondPage != null)
		{
			mRegisterationSecondPage.visible = false;
		}

		if (mRegisterationFirstPage == null)
		{
			Debug.LogError("---------------------------------------mRegisterationFirstPage is null  " + mRootWidget.name);
		}

		if (mRootWidget == null)
		return false;
		
		// get secret code

		UIWidget codeWidget;
		codeWidget = mRegisterationFirstPage.FindWidget(Layout.CodeEntry);
		if (codeWidget == null)
		{
			Debug.LogError(string.Format("CodeEntry UI widget not found [name = {0}]", Layout.CodeEntry));
		}
		
		mCodeInput = codeWidget.FindWidget(Layout.CodeText) as UIEditableArea;
		if (mCodeInput == null)
		{
			Debug.LogError(string.Format("CodeText UI widget not found [name = {0}]", Layout.CodeText));
		}

		// get captcha code

		UIWidget captchaWidget;
		captchaWidget = mRegisterationFirstPage.FindWidget(Layout.CaptchaEntry);
		if (captchaWidget == null)
		{
			Debug.LogError(string.Format("CodeText UI widget not found [name = {0}]", Layout.CaptchaEntry));
		}
		
		mCaptchaCode = captchaWidget.FindWidget(Layout.CaptchaCode);
		if (mCaptchaCode == null)
		{
			Debug.LogError(string.Format("CodeText UI widget not found [name = {0}]", Layout.CaptchaCode));
		}

		mCaptchaInput = mCaptchaCode.FindWidget(Layout.CaptchaText) as UIInput;
		if (mCaptchaInput == null)
		{
			Debug.LogError(string.Format("CodeText UI widget not found [name = {0}]", Layout.CaptchaText));
		}
		else
		{
			// Enables trimming on the captcha input.
			mCaptchaInput.AllowTrim(true);
		}

		if (mCodeInput != null)
		{
			mCodeInput.text = string.Empty;
		}
		if (mCaptchaInput != null)
		{
			mCaptchaInput.text = string.Empty;
		}


		// get captcha

		UIWidget captchaPage = mRegisterationFirstPage.FindWidget(Layout.Captcha);
		if (captchaPage == null)
		{
			Debug.LogError("The captcha is null");
		}

		// The refresh button is searched for under the captcha panel, which tells it apart from
		// the continue button that has the same widget name.
		mNewCaptchaButton = captchaPage.FindWidget(Layout.RefreshBtn, true) as UIButton;
		if (mNewCaptchaButton == null)
		{
			Debug.LogError(string.Format("GetNewCaptcha UI widget not found [name = {0}]", Layout.RefreshBtn));
		}
		else
		{
			USEventListener eventListener = mNewCaptchaButton.AddScript<USEventListener>();
			eventListener.onMouseClick = GetNewCaptcha;
		}

		// add click script to continue button

		UIWidget continueButtonContainer = mRegisterationFirstPage.FindWidget(Layout.RegistrationPageContinueBtnContainerName);
		UIWidget continueButtonText = mRegisterationFirstPage.FindWidget(Layout.RegistrationPageContinueBtnTextName);
		mContinueBtn = continueButtonContainer.FindWidget(Layout.RegistrationPageContinueBtnName) as UIButton;
		if (mContinueBtn == null)
		{
			Debug.LogError(string.Format("ContinueButton UI widget not found [name = {0}]", Layout.RegistrationPageContinueBtnName));
		}
		else
		{
			if (continueButtonContainer != null && continueButtonText != null)
			{
				// Stacks the button one layer above its container and its label one layer above
				// the button.
				mContinueBtn.layer = continueButtonContainer.layer + 1;
				continueButtonText.layer = mContinueBtn.layer + 1;
			}

			USEventListener eventListener = mContinueBtn.AddScript<USEventListener>();
			// The continue button starts the chain CheckCaptchaAndCode, VerifyCaptcha,
			// CheckCapchaResponse, RegisterZing, OnRegisterFinish.
			eventListener.onMouseClick = CheckCaptchaAndCode;
		}

		SetupCorrectAndIncorrectButtonForRegistrationPage();
		
		return true;
	}
	
	/// <summary>
	/// The two pages are mutually exclusive: showing the naming page hides the first page, and
	/// hiding it shows the first page again.
	/// </summary>
	protected void SetNameNewZingPageVisible(bool v)
	{
		if (mRegisterationSecondPage != null)
		{
			mRegisterationSecondPage.visible = v;
		}

		if (mRegisterationFirstPage != null)
		{
			mRegisterationFirstPage.visible = !v;
		}
	}

	protected void DisplayNameZingPage()
	{
		SetNameNewZingPageVisible(true);
	}
	
	
	/// <summary>
	/// Accepts only ASCII letters A to Z and a to z; the loop stops at the first other character.
	/// For example, "Zed1" fails at '1' and "Bo Bo" fails at the space. An empty string passes
	/// because the loop never runs, so RenameZing rejects empty names before calling this.
	/// </summary>
	private bool CheckZingNamePattern(string name)
	{
		var matches = true;
		for (var i = 0; i < name.Length && matches; ++i)
		{
			var c = name[i];
			// is it a letter
			if ((c >= 'A' && c <= 'Z')
				|| (c >= 'a' && c <= 'z'))
			{
				continue ;
			}
			matches = false;
		}
		return matches;
	}

	public void OnValueChange(UIWidget widget)
	{
		if (mZingNameInput.name != widget.name)
		{
			return;
		}
	}

	/// <summary>
	/// Updates the name field's marks on each key-down event from the name input; other widgets and
	/// key-up events are ignored. Only letters, digits, space and backspace are considered, and
	/// other keys leave the marks unchanged.
	/// </summary>
	private void OnKeyDelegate(UIWidget widget, KeyCode key, bool isDown)
	{
		if (mZingNameInput.name != widget.name)
		{
			return;
		}

		if (!isDown)
		{
			return;
		}
		
		
		if ((key >= KeyCode.A && key <= KeyCode.Z)
			|| (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
			|| key == KeyCode.Space
			|| key == KeyCode.Backspace)
		{
			if (key == KeyCode.Backspace)
			{
				// Backspace hides the marks while the text length is at most 17.
				if (mZingNameInput.text.Length <= (mMaxZingNameCharacterCount + 1))
				{
					ShowZingNameInputCorrectAndIncorrectButton(null);
				}
			}
			else if (mZingNameInput.text.Length > (mMaxZingNameCharacterCount-1))
			{
				ShowZingNameInputCorrectAndIncorrectButton(false);
			}
			else
			{				
				ShowZingNameInputCorrectAndIncorrectButton(null);
			}
		}
	}

	/// <summary>
	/// Wires the naming page: the continue button calls RenameZing and the name input gets
	/// OnKeyDelegate. It then sets up the name marks and shows the first page. It returns false as
	/// soon as the continue button, the name container or the name input is missing.
	/// </summary>
	protected bool InitNameNewZingPage()
	{
		if (mRootWidget == null)
			return false;
		
		if (mRegisterationSecondPage == null)
		{
			mRegisterationSecondPage = mRootWidget.parent.FindWidget(Layout.RegisterationSecondPage);
			if (mRegisterationSecondPage == null)
			{
				Debug.LogError("Layout.RegisterationSecondPage not found");
				return false;
			}
		}
			

		UIWidget widget = mRegisterationSecondPage.FindWidget(Layout.NameZingPageContinueBtnContainerName);
		if(widget != null)
		{
			mNameZingContinueButton = widget.FindWidget(Layout.NameZingPageContinueBtnName) as UIButton;
			UIWidget continueButtonText = widget.FindWidget(Layout.NameZingPageContinueBtnTextName);

			if (mNameZingContinueButton != null && continueButtonText != null)
			{
				// Same layering as on the first page: the button sits above its container and its
				// label sits above the button.
				mNameZingContinueButton.layer = widget.layer + 1;
				continueButtonText.layer = mNameZingContinueButton.layer + 1;
			}
		}

		if (mNameZingContinueButton != null)
		{
			var eventListener = mNameZingContinueButton.AddScript<USEventListener>();
			eventListener.onMouseClick = RenameZing;
		}
		else
		{
			Debug.LogError("Layout.FinishRegistrationButton not found");
			return false;
		}

		UIWidget zingAssignmentSecondPage = mRegisterationSecondPage.FindWidget(Layout.NameZingPageInputFieldName);
		
		if (zingAssignmentSecondPage != null)
		{
			mZingNameInput = zingAssignmentSecondPage.FindWidget(Layout.NameZingPageInputFieldTextName, true) as UIInput;
			if (mZingNameInput == null)
			{
				Debug.LogError("Layout.NameZingPageInputFieldTextName not found");
				return false;
			}

			mZingNameInput.text = string.Empty;

			var eventListener = mZingNameInput.AddScript<USEventListener>();
			eventListener.onKey = OnKeyDelegate;

		}
		else
		{
			Debug.LogError("Layout.NameZingPageInputFieldName not found");
			return false;
		}

		SetupCorrectAndIncorrectButtonForZingNamePage();
					
		SetNameNewZingPageVisible(false);	
		
		return true;
	}

	
	public override void OnJournalToggled(bool pToggle)
	{
		base.OnJournalToggled(pToggle);
	}

	protected void onRegistrationBlocked()
	{

	}

	/// <summary>
	/// Requests a captcha before the null check, so the request is made even when the naming page
	/// is missing. It then prepares the shared camera object and resets both pages, all inputs and
	/// all marks to their starting state.
	/// </summary>
	public override void OnTabSelected ()
	{
		base.OnTabSelected ();
		
		JournalRegistrationServices.Instance.GetCaptcha(GetNextCapchaResponse);
		if (mRegisterationSecondPage == null)
		{
			return;
		}

		if (mRegistrationObj == null)
		{
			mRegistrationObj = new GameObject("JournalRegistrationObject");
			UnityEngine.Object.DontDestroyOnLoad(mRegistrationObj);
			Camera camera = mRegistrationObj.AddComponent<Camera>();
			UnityEngine.Object.DontDestroyOnLoad(camera);
			if (camera != null)
            {
                camera.enabled = true;
            }

			// ujr is per instance while mRegistrationObj is static. When the object already
			// exists, a missing component reference is restored by adding the component again, and
			// ResetDummyAvatar is then called on it.
			ujr = mRegistrationObj.AddComponent<USJournalRegistrationCamera>();
			UnityEngine.Object.DontDestroyOnLoad(ujr);
		}
		else
		{
			if (ujr == null)
			{
				ujr = mRegistrationObj.AddComponent<USJournalRegistrationCamera>();
			}

			ujr.ResetDummyAvatar();
		}

		mRegisterationFirstPage.visible = true;
		mRegisterationSecondPage.visible = false;

		if (mRenameBtn != null)
		{
			mRenameBtn.SetState(UIButton.State.Enabled, false);
		}

		if (mContinueBtn != null)
		{
			// Re-enables the controls that BlockRegistration disables, so reselecting the tab
			// makes the page usable again.
			mContinueBtn.SetState(UIButton.State.Enabled, true);
		}

		if (mNewCaptchaButton != null)
		{
			mNewCaptchaButton.eventHandling = (uint)UIWidget.EventHandling.All;
		}
		
		if (mZingNameInput != null)
		{
			mZingNameInput.text = string.Empty;
		}

		if (mCodeInput != null)
		{
			mCodeInput.text = string.Empty;
		}

		if (mCaptchaInput != null)
		{
			mCaptchaInput.text = string.Empty;
		}
		
		ShowSecretCodeCorrectAndIncorrectButton(null);
		ShowCaptchaCodeCorrectAndIncorrectButton(null);
		ShowZingNameInputCorrectAndIncorrectButton(null);
		
	}

	/// <summary>
	/// Refresh button handler; the new image arrives later through GetNextCapchaResponse.
	/// </summary>
	protected void GetNewCaptcha(UIWidget widget, KeyCode key, Vector2 pos)
	{

		JournalRegistrationServices.Instance.GetCaptcha(GetNextCapchaResponse);
	}
	
	protected void CheckCaptchaAndCode(UIWidget widget, KeyCode key, Vector2 pos)
	{
		VerifyCaptcha();
	}
	
	/// <summary>
	/// Moves the journal to the Pets tab and resets the camera's dummy avatar when the camera
	/// exists.
	/// </summary>
	protected void FinishRegistration(UIWidget widget, KeyCode key, Vector2 pos)
	{
		JournalManager.Instance.currentTab = Journal.Tabs.Pets;

		if (ujr != null)
			ujr.ResetDummyAvatar();
	}
	
	
	/// <summary>
	/// Checks the name in this order: empty (incorrect mark and message), longer than 16
	/// characters, then letters only. Only a name that passes all three goes to the service.
	/// Without a name input the rename request is sent without a name.
	/// </summary>
	protected void RenameZing(UIWidget widget, KeyCode key, Vector2 pos)
	{
		if (mZingNameInput != null)
		{
			if (mZingNameInput.text == string.Empty)
			{
				ShowZingNameInputCorrectAndIncorrectButton(false);
				ShowMessage("LOC_RenameZingError", true);
				return;
			}
			if(mZingNameInput.text.Length > mMaxZingNameCharacterCount)
			{
				ShowMessage("LOC_JOURNAL_WarningMaxLetterCountAllowed", true);
				return;
			}
			
			if(!CheckZingNamePattern(mZingNameInput.text))
			{
				ShowMessage("LOC_JOURNAL_WarningOnlyLettersAllowed", true);
				return;
			}

			JournalRegistrationServices.Instance.RenameZing(OnZingRenamed, mZingNameInput.text);
		}
		else
		{
			JournalRegistrationServices.Instance.RenameZing(OnZingRenamed);
		}
	}
	
	/// <summary>
	/// Runs the base setup first, then makes the registration bookmark the current selection.
	/// Returns false when either step fails.
	/// </summary>
	protected override bool InitBookmarks()
	{
		if (!base.InitBookmarks())
		{
			return false;
		}

		var bmRegistration = mBookmarksWidget.FindWidget(Layout.BMRegistration) as UISelectiveTweenButton;
		if (bmRegistration == null)
		{
			return false;
		}

		mCurrentSelection = bmRegistration;
		
		return true;
	}

	/// <summary>
	/// Builds the captcha image from the response bytes. A null response only logs an error,
	/// missing image data shows an error message, and a missing widget aborts the update.
	/// </summary>
	protected void GetNextCapchaResponse(GSFCaptcha response)
	{
		if(response != null)
		{
			if(response.imageData == null)
			{
				ShowMessage("LOC_CaptchaNextFailed", true);
				Debug.LogError("JournalPetsTab.GetNextCapchaResponse captcha image is null");
			}
			else
			{
				if (mRegisterationFirstPage == null)
				{
					Debug.LogError("mRegisterationFirstPage not found");
					return;
				}
				
				UIWidget captchaTextureWidget = mRegisterationFirstPage.FindWidget(Layout.CaptchaTextureBg);
				if (captchaTextureWidget == null)
				{
					Debug.LogError("Layout.CaptchaTextureBg not found");
					return;
				}
				
				UIPicture capchaTexture = mRegisterationFirstPage.FindWidget(Layout.CaptchaTexture) as UIPicture;
				if (capchaTexture == null)
				{
					Debug.LogError("Layout.CaptchaTexture not found");
					return;
				}
				
				UISubPicture captchaTextureBG = mRegisterationFirstPage.FindWidget(Layout.NameZingPageZingWindowPlaceholderNameMask)as UISubPicture;
				if(captchaTextureBG == null)
				{
					Debug.LogError("Layout.NameZingPageZingWindowPlaceholderNameMask not found");
					return;
				}
				// Puts the picture one layer above its background panel.
				capchaTexture.layer = captchaTextureWidget.layer+1;
				
				// Texture2D.LoadImage decodes PNG or JPG bytes into the texture and may resize it
				// to the decoded image, so the 186 by 60 size is only the starting size.
				captchaTexture = new Texture2D(Layout.CaptchaWidth, Layout.CaptchaHeight, TextureFormat.DXT1, false);
				captchaTexture.LoadImage(response.imageData);
				

				capchaTexture.texture = captchaTexture;
				
				// Raises the mask by one layer relative to its own current layer, so each captcha
				// load adds one more.
				captchaTextureBG.layer = captchaTextureBG.layer+1;

				if (mCaptchaInput != null)
				{
					mCaptchaInput.text = string.Empty;
				}
			}
		}
		else
		{
			Debug.LogError("JournalPetsTab.GetNextCapchaResponse returned null");
		}
	}

	/// <summary>
	/// An empty or missing answer shows the captcha's incorrect mark and a message without calling
	/// the server.
	/// </summary>
	protected void VerifyCaptcha()
	{
		if (mCaptchaInput != null && mCaptchaInput.text != string.Empty)
		{
			JournalRegistrationServices.Instance.CheckCaptcha(CheckCapchaResponse, mCaptchaInput.text);
		}
		else
		{
			ShowCaptchaCodeCorrectAndIncorrectButton(false);
			ShowMessage("LOC_RegisterZingCaptchaEmpty", true);
		}
	}

	/// <summary>
	/// Only a passing captcha goes on to RegisterZing, so the secret code is never sent before the
	/// captcha is accepted.
	/// </summary>
	protected void CheckCapchaResponse(bool response)
	{
		if(!response)
		{
			ShowCaptchaCodeCorrectAndIncorrectButton(false);
			ShowMessage("LOC_CaptchaFailed", true);
		}
		else
		{
			ShowCaptchaCodeCorrectAndIncorrectButton(true);
			RegisterZing();
		}
	}

	/// <summary>
	/// Sends the secret code with OnRegisterFinish as the callback. An empty or missing code shows
	/// the secret code's incorrect mark instead.
	/// </summary>
	protected void RegisterZing()
	{
		Debug.LogError("Registering with secret code");
		if (mCodeInput != null && mCodeInput.text != string.Empty)
		{
			JournalRegistrationServices.Instance.RegisterZing(mCodeInput.text, OnRegisterFinish);
		}
		else
		{
			ShowSecretCodeCorrectAndIncorrectButton(false);
			ShowMessage("LOC_RegisterZingCodeEmpty", true);
		}
	}

	/// <summary>
	/// Outcomes: a failure with the counts tested below goes to a status check; any other failure
	/// shows the invalid code message; success with a nonzero count or threshold shows an error and
	/// keeps the journal open; success with both at zero shows the correct mark and closes the
	/// journal. For example, success with invalidCodeCount 0 and invalidCodeThreshold 3 gives the
	/// error message.
	/// </summary>
	protected virtual void OnRegisterFinish(bool success, int invalidCodeCount, int invalidCodeThreshold)
	{
		if(!success)
		{
			// These invalid-code counts ask for the block status first; OnCALLARELStatusCheck shows
			// "invalid code" while registration is still allowed, and otherwise blocks it for the
			// time returned.
			if (invalidCodeCount == 102 || invalidCodeCount == 208)
			{
				JournalRegistrationServices.Instance.GetCallarelStatus(OnCALLARELStatusCheck);
				return;
			}
		}

		// This count always leads to a block, because OnBlockStatusCheck ignores the enable flag.
		if(!success && invalidCodeCount == 225)
		{
			JournalRegistrationServices.Instance.GetCallarelStatus(OnBlockStatusCheck);
			return;
		}

		 if(!success)
		{
			ShowMessage("LOC_InvalidCode", true);
		}
		else
		{
			if(success)
			{
				if((invalidCodeCount > 0) || (invalidCodeThreshold > 0))
				{
					ShowMessage("LOC_RegisterZingError", true);
					return;
				}
			}
			
			ShowSecretCodeCorrectAndIncorrectButton(true);
			JournalManager.Instance.Close();
		}
	}

	protected void OnCALLARELStatusCheck(bool pEnable, int pHours, int pMinutes)
	{
		if(pEnable)
		{
			ShowSecretCodeCorrectAndIncorrectButton(false);

			ShowMessage("LOC_InvalidCode", true);
		}
		else
		{
			BlockRegistration(pHours,pMinutes);
		}
	}
	
	/// <summary>
	/// Blocks for the returned time whatever the enable flag says.
	/// </summary>
	protected void OnBlockStatusCheck(bool enable, int hours, int minutes)
	{
		BlockRegistration(hours,minutes);
	}
	/// <summary>
	/// An empty name from the service counts as a failed rename. Otherwise it shows the correct
	/// mark, puts the shortened and trimmed name into the input, and renames the matching cached
	/// avatar found by oid. It then refreshes the pet lists, returns to the first page and switches
	/// the journal to the Profile tab.
	/// </summary>
	protected virtual void OnZingRenamed(string pName, GSFPlayerAvatar pAvatar)
	{
		if (string.IsNullOrEmpty(pName))
		{
			ShowZingNameInputCorrectAndIncorrectButton((false));
			ShowMessage("LOC_RenameZingError", true);
        }
		else
		{
			ShowZingNameInputCorrectAndIncorrectButton((true));
			if (mZingNameInput != null)
			{
				mZingNameInput.text = UnicodeText.TitleShortener(pName, 30).Trim();
			}

			// trueAvatar stays null when no cached avatar has the same oid, and that null value is
			// what the refresh call and newAvatar receive.
			var trueAvatar = AvatarManager.Instance.GSFPlayerAvatars.Find(a => a.oid == pAvatar.oid);
			if (trueAvatar != null)
			{
				trueAvatar.name = pName;
			}

		    JournalPetsServices.Instance.RefreshZingList(true);
			
		    JournalPetsServices.Instance.RefreshSelectedZing(trueAvatar);
			
		    SetNameNewZingPageVisible(false);

			JournalManager.Instance.newAvatar = trueAvatar;

			JournalManager.Instance.currentTab = Journal.Tabs.Profile;

			JournalProfileTab profile = JournalManager.Instance.GetTab(Journal.Tabs.Profile) as JournalProfileTab;
			if (profile != null)
			{
				profile.RefreshPage();
			}
        }
	}

	/// <summary>
	/// An empty key shows no dialog. Error messages use the localized "LOC_Error" title; otherwise
	/// the title is the lookup of an empty key. Both OK and close go to OnMessageClosed.
	/// </summary>
	protected void ShowMessage(string pLocText, bool pError)
	{
		if (pLocText == string.Empty
			|| pLocText == string.Empty)
		{
			return;
		}

		string text = Localization.Instance.Get(pLocText);
		string title = Localization.Instance.Get(pError?"LOC_Error":string.Empty);
		
		WarningMessage warningMessage = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, title, text) as WarningMessage;
		warningMessage.SetOnOKCallback(new MessageDialog.OnMessageClick(this.OnMessageClosed));
		warningMessage.SetOnCloseCallback(new MessageDialog.OnMessageClose(this.OnMessageClosed));
	}

	protected void OnMessageClosed()
	{

	}
	
	/// <summary>
	/// Rounds the block time up to whole hours by adding 59 minutes before dividing by 60. For
	/// example, 1 h 5 min gives 60 + 5 + 59 = 124, so 2 hours; 2 h 0 min gives 179, so 2 hours; 0 h
	/// 0 min gives 59, so 0 hours.
	/// </summary>
	protected void BlockRegistration(int hours, int minutes)
	{
		int value = 60 * hours + minutes + 59;

		int hoursBlocked = value / 60;

		string pLocText = string.Empty;
		// If formatting throws, pLocText stays empty and the dialog is still shown without that
		// text.
		try
		{
		pLocText = string.Format(Localization.Instance.Get("LOC_RegistrationBlocked"), hoursBlocked);
		}
		catch
		{
			Debug.LogError("Error formatting registration blocked message");
		}

		WarningMessage warningMessage = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, null, pLocText) as WarningMessage;
		warningMessage.SetOnCloseCallback(onRegistrationBlocked);
		warningMessage.SetOnOKCallback(onRegistrationBlocked);

		// Disables the refresh and continue buttons so no further attempts can be made;
		// OnTabSelected turns both back on.
		if (mNewCaptchaButton != null)
		{
			mNewCaptchaButton.eventHandling = (uint)UIWidget.EventHandling.None;
		}

		if (mContinueBtn != null)
		{
			mContinueBtn.SetState(UIButton.State.Enabled, false);
		}

		mBlockRegistration = true;

	}

	/// <summary>
	/// True only while the naming page exists and is visible.
	/// </summary>
	internal bool RegistrationInProgress
	{
		get
		{
			return mRegisterationSecondPage != null ? mRegisterationSecondPage.visible : false;
		}
	}
}
