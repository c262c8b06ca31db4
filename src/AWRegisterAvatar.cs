/*
 * Runs an in-game registration screen: it loads the active avatar, plays camera and reveal
 * animations, loads a UI layout, then walks the player through naming an avatar, solving a captcha
 * and submitting a registration code. Control passes through callbacks and coroutines: Awake hooks
 * LoadDefaultAvatar to the localization load, which leads to SwitchToDefaultAvatar, a delayed
 * layout load and OnLayoutLoaded, which wires the click handlers. mState picks which fields
 * FrameUpdateHandler checks each frame to toggle the Next button, and it is set to Idle while a
 * service request is pending. Click handlers are kept in mEventDelegates so OnDestroy can
 * unregister them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AWRegisterAvatar : MonoBehaviour
{
	private enum UIState
	{
		Idle,
		Name,
		Select,
		Register
	}

	/// <summary>
	/// Idle stops per-frame polling, Name polls the name field, Register polls the code and captcha
	/// fields, and Select polls nothing.
	/// </summary>
	private AWRegisterAvatar.UIState mState;

	/// <summary>
	/// Mirrors the last Next button event sent, so FrameUpdateHandler only fires an event when the
	/// enabled state actually changes.
	/// </summary>
	private bool mNextEnabled;

	/// <summary>
	/// Hint text and colour are captured in OnLayoutLoaded and written back when a step is reset;
	/// the checks count a field as filled only when its text colour is Color.black.
	/// </summary>
	private string mOriginalCapchaHint;

	private string mOriginalCodeHint;

	private string mOriginalNameHint;

	private Color mOriginalCapchaColour = Color.black;

	private Color mOriginalCodeColour = Color.black;

	private Color mOriginalNameColour = Color.black;

	private UIPicture mCapchaImage;

	private UIEditableArea mCodeInput;

	private UIEditableArea mCapchaInput;

	private UIEditableArea mNameInput;

	/// <summary>
	/// Replaced with a new texture each time a captcha image arrives.
	/// </summary>
	private Texture2D mCapchaTexture;

	/// <summary>
	/// Holds the renamed avatar between RenameZingHandler and AvatarUpdatedHandler, where it
	/// becomes the player's active avatar.
	/// </summary>
	private GSFPlayerAvatar mNewAvatar;

	/// <summary>
	/// The active player avatar loaded at startup; it is positioned, animated and hidden or shown
	/// by the jump, cheer and login steps.
	/// </summary>
	private GameObject mDefaultAvatar;

	/// <summary>
	/// Set only by AnimateAvatarUp; when non-null it is used instead of mDefaultAvatar in the jump
	/// and login steps.
	/// </summary>
	private GameObject mAvatar;

	/// <summary>
	/// Scene object "playerChoose"; its pose places the avatars, and its Animation supplies the
	/// cheer, jump and reveal clips copied onto them.
	/// </summary>
	private GameObject mPlayer;

	private List<EventDelegate> mEventDelegates = new List<EventDelegate>();

	/// <summary>
	/// Upper bound on the untrimmed name length: a 16-character name passes and a 17-character name
	/// keeps Next disabled.
	/// </summary>
	private int mNameLength = 16;

	private void Awake()
	{
		// Removes the login layout if it is still present before this screen builds its own.
		UIWidget loginLayout = UIManager.Instance.root.FindWidget("root uiwidget Log_In_Layout");
		if (loginLayout != null)
		{
			loginLayout.DestroySelf();
		}
		RuleEngineEventManager.Instance.PerformEvent(RuleEngineEventManager.Actions.PageHit, RuleEngineEventManager.BIElements.Called, null, new List<string>
		{
			"TutorialStep1",
			"TutorialStep1"
		});
		// Startup waits on localization: LoadDefaultAvatar, and so the whole screen setup, runs
		// only when the localization load callback fires.
		Localization.Instance.loadCallback = new Localization.OnLoadCallback(this.LoadDefaultAvatar);
		this.mState = AWRegisterAvatar.UIState.Idle;
		// Per-frame polling starts here but does nothing until mState leaves Idle.
		NotificationService<float>.AddListener("FrameUpdate", new CallbackDelegate<float>(this.FrameUpdateHandler));
	}

	private void OnDestroy()
	{
		NotificationService<float>.RemoveListener("FrameUpdate", new CallbackDelegate<float>(this.FrameUpdateHandler));
		// Unregisters every click handler this component still holds so none fire after it is
		// gone.
		foreach (EventDelegate current in this.mEventDelegates)
		{
			EventReceiver.UnregisterEvent(current);
		}
		this.mEventDelegates.Clear();
	}

	private void FrameUpdateHandler(float param)
	{
		// Only the Name and Register states are polled; Idle and Select fall through without
		// touching the Next button.
		AWRegisterAvatar.UIState state = this.mState;
		if (state != AWRegisterAvatar.UIState.Name)
		{
			if (state == AWRegisterAvatar.UIState.Register)
			{
				// Next is enabled only when both code and captcha hold user-entered (black),
				// non-empty text; if either is empty or still shows its hint, it is disabled.
				if (this.mCodeInput != null && this.mCodeInput.textColor == Color.black && this.mCodeInput.text != string.Empty && this.mCapchaInput != null && this.mCapchaInput.textColor == Color.black && this.mCapchaInput.text != string.Empty)
				{
					if (!this.mNextEnabled)
					{
						EventReceiver.TriggerEvent("NextButtonEnabled", null);
						this.mNextEnabled = true;
					}
				}
				else if (this.mNextEnabled)
				{
					EventReceiver.TriggerEvent("NextButtonDisabled", null);
					this.mNextEnabled = false;
				}
			}
		}
		else
		{
			string enteredName = string.Empty;
			if (this.mNameInput != null)
			{
				enteredName = this.mNameInput.text;
			}
			// Whitespace-only input like "   " trims to length 0 and disables Next, while "Bob" in
			// black enables it; the length check uses the untrimmed text.
			if (this.mNameInput != null && this.mNameInput.textColor == Color.black && enteredName.Trim().Length != 0 && this.mNameInput.text.Length <= this.mNameLength)
			{
				if (!this.mNextEnabled)
				{
					EventReceiver.TriggerEvent("NextButtonEnabled", null);
					this.mNextEnabled = true;
				}
			}
			else if (this.mNextEnabled)
			{
				EventReceiver.TriggerEvent("NextButtonDisabled", null);
				this.mNextEnabled = false;
			}
		}
	}

	private void LoadDefaultAvatar()
	{
		// Uses the LoadLoginScene component on "_Config" when present, otherwise an
		// AvatarAssembler; both paths end in SwitchToDefaultAvatar.
		GameObject configObject = GameObject.Find("_Config");
		LoadLoginScene loginScene = configObject.GetComponent<LoadLoginScene>();
		if (loginScene != null)
		{
			loginScene.LoadAvatar(ClientManager.Instance.player.activePlayerAvatar, RaycastLayer.Avatar, new LoadLoginScene.OnAvatarLoaded(this.SwitchToDefaultAvatar), null);
		}
		else
		{
			AvatarAssembler avatarAssembler = new AvatarAssembler(ClientManager.Instance.player.activePlayerAvatar, RaycastLayer.Avatar);
			avatarAssembler.LoadAvatar(new AvatarAssembler.LoadAvatarCallback(this.SwitchToDefaultAvatar));
		}
		JournalPetsServices.Instance.RefreshZingList(true);
	}

	private void SwitchToDefaultAvatar(GameObject avatar, object param)
	{
		float layoutDelay = 0f;
		this.mDefaultAvatar = avatar;
		this.mDefaultAvatar.name = "LoginScreenDefaultAvatar";
		// The placeholder's pose is given to the avatar, then the placeholder is moved to the
		// OffScreen layer.
		this.mPlayer = GameObject.Find("playerChoose");
		if (this.mPlayer != null)
		{
			this.mDefaultAvatar.transform.position = this.mPlayer.transform.position;
			this.mDefaultAvatar.transform.rotation = this.mPlayer.transform.rotation;
			this.ChangeLayer(this.mPlayer, RaycastLayer.OffScreen);
		}
		Animation avatarAnimation = this.mDefaultAvatar.GetComponentInChildren<Animation>();
		CharacterAnimations charAnim = this.mDefaultAvatar.GetComponent<CharacterAnimations>();
		// The first idle clip is added to the Animation by name if missing, since Play by name
		// needs a registered clip.
		if (charAnim.idles.Length == 0)
		{
			Debugger.LogError("Error: Character Animations script doesn't have an idle animation.");
		}
		else
		{
			if (avatarAnimation.GetClip(charAnim.idles[0].name) == null)
			{
				avatarAnimation.AddClip(charAnim.idles[0], charAnim.idles[0].name);
			}
			avatarAnimation.Play(charAnim.idles[0].name);
		}
		// The camera clip's length becomes the delay before the layout loads; with no camera,
		// Animation or clip the delay stays 0.
		GameObject cameraObject = GameObject.Find("Main_Camera_register_page");
		if (cameraObject != null && cameraObject.GetComponent<Animation>() != null)
		{
			cameraObject.GetComponent<Animation>().Play("Login_register_page");
			AnimationClip clip = cameraObject.GetComponent<Animation>().GetClip("Login_register_page");
			if (clip != null)
			{
				layoutDelay = clip.length;
			}
		}
		base.StartCoroutine(this.LoadLayoutFile(layoutDelay));
	}

	private IEnumerator LoadLayoutFile(float time)
	{
		yield return new WaitForSeconds(time);
		// The layout is loaded asynchronously and OnLayoutLoaded receives the parsed TreeNode.
		DownloadManager.LoadAsset("UI/Layouts/InGameRegistration_Layout.txt", new DownloadManager.LoadAssetCallback(this.OnLayoutLoaded), typeof(TreeNode));
		yield break;
	}

	private void OnLayoutLoaded(string path, object treeNode, object param)
	{
		// Widgets are looked up by name after the tree is built; any that is missing stays null,
		// and later code skips it through null checks.
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		this.mCapchaImage = (UIManager.Instance.root.FindWidget("Capcha Image") as UIPicture);
		this.mCapchaInput = (UIManager.Instance.root.FindWidget("Capcha Input") as UIEditableArea);
		if (this.mCapchaInput != null)
		{
			this.mCapchaInput.AllowTrim(true);
		}
		this.mCodeInput = (UIManager.Instance.root.FindWidget("Code Input") as UIEditableArea);
		this.mNameInput = (UIManager.Instance.root.FindWidget("Name Input") as UIEditableArea);
		// Hint text and colour are recorded before the user can edit the fields, so later resets
		// restore the layout's originals.
		if (this.mCapchaInput != null)
		{
			this.mOriginalCapchaHint = this.mCapchaInput.text;
			this.mOriginalCapchaColour = this.mCapchaInput.textColor;
		}
		if (this.mCodeInput != null)
		{
			this.mOriginalCodeHint = this.mCodeInput.text;
			this.mOriginalCodeColour = this.mCodeInput.textColor;
		}
		if (this.mNameInput != null)
		{
			this.mOriginalNameHint = this.mNameInput.text;
			this.mOriginalNameColour = this.mNameInput.textColor;
		}
		EventReceiver.TriggerEvent("ShowNameQuestionMark", new object[]
		{
			true
		});
		EventReceiver.TriggerEvent("ShowNameCheckMark", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowNameIncorrect", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("NextButtonDisabled", null);
		this.mNextEnabled = false;
		// Entering Name turns on per-frame name polling; Next stays disabled until a valid name is
		// typed.
		this.mState = AWRegisterAvatar.UIState.Name;
		// At this stage "NameZingRequest" renames the startup avatar through
		// NameDefaultZingHandler.
		this.AddEventDelegate("NameZingRequest", new EventDelegate.EvntDelegate(this.NameDefaultZingHandler));
		this.AddEventDelegate("FreePlayRequest", new EventDelegate.EvntDelegate(this.FreePlayHandler));
		this.AddEventDelegate("RegistrationRequest", new EventDelegate.EvntDelegate(this.RegistrationHandler));
	}

	private void NameDefaultZingHandler(object param)
	{
		// Next is disabled at once so a second click cannot resend while the rename request is
		// pending.
		EventReceiver.TriggerEvent("NextButtonDisabled", null);
		this.mNextEnabled = false;
		string enteredName = string.Empty;
		if (this.mNameInput != null)
		{
			enteredName = this.mNameInput.text;
		}
		// Uses the same gate as the per-frame name check: black text, non-blank after trimming,
		// and no longer than mNameLength.
		if (this.mNameInput != null && this.mNameInput.textColor == Color.black && enteredName.Trim().Length != 0 && this.mNameInput.text.Length <= this.mNameLength)
		{
			if (this.ValidName(enteredName))
			{
				// Idle stops polling until RenameDefaultZingHandler restores Name and re-enables
				// Next.
				this.mState = AWRegisterAvatar.UIState.Idle;
				JournalRegistrationServices.Instance.RenameSpecifiedZing(new IJournalServices.JournalRenameZingSvcResponse(this.RenameDefaultZingHandler), ClientManager.Instance.player.activePlayerAvatar, this.mNameInput.text);
			}
			else
			{
				// The name passed the length checks but contains a non-letter, such as "Bob2";
				// Next is re-enabled so the user can correct it.
				EventReceiver.TriggerEvent("ShowNameQuestionMark", new object[]
				{
					false
				});
				EventReceiver.TriggerEvent("ShowNameCheckMark", new object[]
				{
					false
				});
				EventReceiver.TriggerEvent("ShowNameIncorrect", new object[]
				{
					true
				});
				EventReceiver.TriggerEvent("NextButtonEnabled", null);
				this.DisplayError("LOC_RenameZingCharactersError");
			}
		}
		else
		{
			// Blank, hint-coloured or overlong input lands here with the empty-name error.
			EventReceiver.TriggerEvent("ShowNameQuestionMark", new object[]
			{
				false
			});
			EventReceiver.TriggerEvent("ShowNameCheckMark", new object[]
			{
				false
			});
			EventReceiver.TriggerEvent("ShowNameIncorrect", new object[]
			{
				true
			});
			this.DisplayError("LOC_EmptyZingNameError");
		}
	}

	private void RenameDefaultZingHandler(string name, GSFPlayerAvatar avatar)
	{
		// Runs on every rename response, so Next and Name polling come back before the result is
		// checked.
		EventReceiver.TriggerEvent("NextButtonEnabled", null);
		this.mNextEnabled = true;
		this.mState = AWRegisterAvatar.UIState.Name;
		EventReceiver.TriggerEvent("ShowNameQuestionMark", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowNameCheckMark", new object[]
		{
			name != string.Empty
		});
		EventReceiver.TriggerEvent("ShowNameIncorrect", new object[]
		{
			name == string.Empty
		});
		// A null name shows the system error, an empty name the rename-rejected error, and any
		// other name completes the step.
		if (name == null)
		{
			this.DisplayError("LOC_RenameZingSystemError");
		}
		else if (name == string.Empty)
		{
			this.DisplayError("LOC_RenameNewZingError");
		}
		else
		{
			// On success the avatar takes the name, goes to AvatarManager, and the name click
			// handler is removed so later clicks do nothing.
			avatar.name = name;
			AvatarManager.Instance.AddAvatar(avatar, null);
			this.RemoveEventDelegate("NameZingRequest");
			EventReceiver.TriggerEvent("ShowReigstrationStep3", new object[]
			{
				false
			});
			EventReceiver.TriggerEvent("ShowReigstrationStep1", new object[]
			{
				true
			});
			this.mState = AWRegisterAvatar.UIState.Select;
			// The cheer clip is borrowed from the placeholder; after its length PlayIdleAnimation
			// returns the avatar to idle.
			if (this.mPlayer != null)
			{
				AnimationClip clip = this.mPlayer.GetComponent<Animation>().GetClip("cheer");
				if (clip != null)
				{
					GameObject animationObj = this.mDefaultAvatar.GetComponentInChildren<Animation>().gameObject;
					animationObj.GetComponent<Animation>().AddClip(clip, "cheer");
					animationObj.GetComponent<Animation>().Play("cheer", PlayMode.StopAll);
					base.StartCoroutine(this.PlayIdleAnimation(animationObj.GetComponent<Animation>(), clip.length));
				}
			}
		}
	}

	private void FreePlayHandler(object param)
	{
		// Free play skips registration: the camera moves, then StartLogin runs after the clip
		// length.
		this.AnimateCamera();
	}

	private void RegistrationHandler(object param)
	{
		// The code and captcha fields get their original hint text and colour back, so a fresh
		// registration starts empty.
		if (this.mCapchaInput != null)
		{
			this.mCapchaInput.text = this.mOriginalCapchaHint;
			this.mCapchaInput.textColor = this.mOriginalCapchaColour;
		}
		if (this.mCodeInput != null)
		{
			this.mCodeInput.text = this.mOriginalCodeHint;
			this.mCodeInput.textColor = this.mOriginalCodeColour;
		}
		// AddEventDelegate ignores a name already registered, so repeated Registration clicks do
		// not stack handlers.
		this.AddEventDelegate("NewCapchaRequest", new EventDelegate.EvntDelegate(this.GetCapcha));
		this.AddEventDelegate("ValidateCodeRequest", new EventDelegate.EvntDelegate(this.ValidateCapcha));
		EventReceiver.TriggerEvent("ShowCodeQuestionMark", new object[]
		{
			true
		});
		EventReceiver.TriggerEvent("ShowCodeCheckMark", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowCodeIncorrect", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("NextButtonDisabled", null);
		this.mNextEnabled = false;
		this.mState = AWRegisterAvatar.UIState.Register;
		// The first captcha is requested at once; GetCapcha ignores its argument, so null serves
		// for a direct call.
		this.GetCapcha(null);
		this.AvatarJumpOut();
	}

	private void AvatarJumpOut()
	{
		float jumpOutLength = 0f;
		// When a named avatar exists the startup avatar is hidden and the named one jumps;
		// otherwise the startup avatar jumps.
		if (this.mAvatar != null)
		{
			this.ChangeLayer(this.mDefaultAvatar, RaycastLayer.OffScreen);
			this.mDefaultAvatar.SetActiveRecursively(false);
		}
		GameObject cinematic = GameObject.Find("registrationForegroundCinematic");
		// The jump-out clip's length, or 0 without one, is how long AvatarJumpIn waits.
		if (cinematic != null && cinematic.GetComponent<Animation>() != null)
		{
			AnimationClip clip = cinematic.GetComponent<Animation>().GetClip("registrationJumpOut");
			if (clip != null)
			{
				jumpOutLength = clip.length;
			}
			cinematic.GetComponent<Animation>().Play("registrationJumpOut");
		}
		GameObject playerAvatar = (!(this.mAvatar != null)) ? this.mDefaultAvatar : this.mAvatar;
		GameObject cinematicPlayer = GameObject.Find("registrationForegroundCinematic/Player");
		if (cinematicPlayer != null)
		{
			// Parenting under the cinematic's Player makes the avatar follow the cinematic until
			// AvatarJumpComplete detaches it.
			playerAvatar.transform.parent = cinematicPlayer.transform;
		}
		if (this.mPlayer != null)
		{
			AnimationClip jumpClip = this.mPlayer.GetComponent<Animation>().GetClip("jump003");
			if (jumpClip != null)
			{
				GameObject animationObj = playerAvatar.GetComponentInChildren<Animation>().gameObject;
				animationObj.GetComponent<Animation>().AddClip(jumpClip, "jump003");
				animationObj.GetComponent<Animation>().Play("jump003", PlayMode.StopAll);
			}
		}
		base.StartCoroutine(this.AvatarJumpIn(playerAvatar, jumpOutLength));
	}

	private IEnumerator AvatarJumpIn(GameObject avatar, float time)
	{
		float animationLength = 0f;
		// Waits for the jump-out cinematic to finish before starting the jump-in.
		yield return new WaitForSeconds(time);
		GameObject camera = GameObject.Find("registrationForegroundCinematic");
		if (camera != null && camera.GetComponent<Animation>() != null)
		{
			AnimationClip inClip = camera.GetComponent<Animation>().GetClip("registrationJumpIn");
			if (inClip != null)
			{
				// Detachment waits for the jump-in clip plus 0.9 seconds, e.g. a 2.0 s clip gives
				// 2.9 s; without the clip the wait is 0.
				animationLength = inClip.length + 0.9f;
			}
			camera.GetComponent<Animation>().Play("registrationJumpIn");
		}
		if (this.mPlayer != null)
		{
			// The placeholder comes back on the Default layer and jumps in, while the avatar is
			// moved off-screen and hidden.
			this.ChangeLayer(this.mPlayer, RaycastLayer.Default);
			this.mPlayer.GetComponent<Animation>().Play("jump003", PlayMode.StopAll);
		}
		GameObject animationObj = avatar.GetComponentInChildren<Animation>().gameObject;
		animationObj.GetComponent<Animation>().Play("jump003", PlayMode.StopAll);
		this.ChangeLayer(avatar, RaycastLayer.OffScreen);
		avatar.SetActiveRecursively(false);
		base.StartCoroutine(this.AvatarJumpComplete(avatar, animationLength));
		yield break;
	}

	private IEnumerator AvatarJumpComplete(GameObject avatar, float time)
	{
		yield return new WaitForSeconds(time);
		// Detaching lets the hidden avatar keep its own place once the cinematic no longer moves
		// it.
		avatar.transform.parent = null;
		if (this.mPlayer != null)
		{
			this.mPlayer.GetComponent<Animation>().Play("idle001");
		}
		yield break;
	}

	private void GetCapcha(object param)
	{
		JournalRegistrationServices.Instance.GetCaptcha(new IJournalServices.JournalNextCaptchaSvcResponse(this.GetCapchaHandler));
	}

	private void GetCapchaHandler(GSFCaptcha response)
	{
		// Each new captcha resets its indicators to the question mark.
		EventReceiver.TriggerEvent("ShowCapchaQuestionMark", new object[]
		{
			true
		});
		EventReceiver.TriggerEvent("ShowCapchaCheckMark", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowCapchaIncorrect", new object[]
		{
			false
		});
		if (response != null && response.imageData != null)
		{
			if (this.mCapchaImage != null)
			{
				// The texture starts at the widget's size, but LoadImage replaces it with the
				// decoded image's own size and format.
				this.mCapchaTexture = new Texture2D((int)this.mCapchaImage.region.rect.width, (int)this.mCapchaImage.region.rect.height, TextureFormat.DXT1, false);
				this.mCapchaTexture.LoadImage(response.imageData);
				this.mCapchaImage.texture = this.mCapchaTexture;
			}
			// Only user-entered (black) text is cleared, so a field still showing its hint keeps
			// it.
			if (this.mCapchaInput != null && this.mCapchaInput.textColor == Color.black)
			{
				this.mCapchaInput.text = string.Empty;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("Bad capcha data returned by server");
		}
	}

	private void ValidateCapcha(object param)
	{
		// A captcha is sent only when the user has typed something; otherwise the empty-captcha
		// error shows.
		if (this.mCapchaInput != null && this.mCapchaInput.textColor == Color.black && this.mCapchaInput.text != string.Empty)
		{
			EventReceiver.TriggerEvent("NextButtonDisabled", null);
			this.mNextEnabled = false;
			// Idle stops polling until CheckCapchaHandler answers.
			this.mState = AWRegisterAvatar.UIState.Idle;
			JournalRegistrationServices.Instance.CheckCaptcha(new IJournalServices.JournalCheckCaptchaSvcResponse(this.CheckCapchaHandler), this.mCapchaInput.text);
		}
		else
		{
			EventReceiver.TriggerEvent("ShowCapchaQuestionMark", new object[]
			{
				false
			});
			EventReceiver.TriggerEvent("ShowCapchaCheckMark", new object[]
			{
				false
			});
			EventReceiver.TriggerEvent("ShowCapchaIncorrect", new object[]
			{
				true
			});
			this.DisplayError("LOC_RegisterZingCaptchaEmpty");
		}
	}

	private void CheckCapchaHandler(bool valid)
	{
		// Every captcha response puts Next and Register polling back, whatever the result.
		EventReceiver.TriggerEvent("NextButtonEnabled", null);
		this.mNextEnabled = true;
		this.mState = AWRegisterAvatar.UIState.Register;
		EventReceiver.TriggerEvent("ShowCapchaQuestionMark", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowCapchaCheckMark", new object[]
		{
			valid
		});
		EventReceiver.TriggerEvent("ShowCapchaIncorrect", new object[]
		{
			!valid
		});
		// A correct captcha goes straight on to registration, but only if a code has been typed;
		// the avatar name passed is always "NewZing".
		if (valid)
		{
			if (this.mCodeInput != null && this.mCodeInput.textColor == Color.black && this.mCodeInput.text != string.Empty)
			{
				EventReceiver.TriggerEvent("NextButtonDisabled", null);
				this.mNextEnabled = false;
				this.mState = AWRegisterAvatar.UIState.Idle;
				JournalRegistrationServices.Instance.RegisterNewZing(this.mCodeInput.text, "NewZing", new IJournalServices.JournalRegistrationSvcResponse(this.RegisterZingHandler));
			}
			else
			{
				EventReceiver.TriggerEvent("ShowCodeQuestionMark", new object[]
				{
					false
				});
				EventReceiver.TriggerEvent("ShowCodeCheckMark", new object[]
				{
					false
				});
				EventReceiver.TriggerEvent("ShowCodeIncorrect", new object[]
				{
					true
				});
				this.DisplayError("LOC_RegisterZingCodeEmpty");
			}
		}
		else
		{
			// A wrong captcha only shows an error; a new image comes only from a NewCapchaRequest
			// click.
			this.DisplayError("LOC_CaptchaFailed");
		}
	}

	private void RegisterZingHandler(bool success, int invalidCodeCount, int invalidCodeThreshold)
	{
		EventReceiver.TriggerEvent("NextButtonEnabled", null);
		this.mNextEnabled = true;
		this.mState = AWRegisterAvatar.UIState.Register;
		// All code indicators are cleared first, then at most one branch sets the incorrect or
		// check mark.
		EventReceiver.TriggerEvent("ShowCodeQuestionMark", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowCodeCheckMark", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowCodeIncorrect", new object[]
		{
			false
		});
		// Branch order matters: these specific invalidCodeCount values are checked before the
		// general positive-count case. With success false and count 225 the user sees the expired
		// message, count 5 gives the invalid-code message, and success true with a count of 3
		// gives the registration error.
		if (!success && (invalidCodeCount == 102 || invalidCodeCount == 208))
		{
			EventReceiver.TriggerEvent("ShowCodeIncorrect", new object[]
			{
				true
			});
			this.DisplayError("LOC_InvalidCode");
		}
		else if (!success && invalidCodeCount == 225)
		{
			EventReceiver.TriggerEvent("ShowCodeIncorrect", new object[]
			{
				true
			});
			this.DisplayError("LOC_CodeExpired");
		}
		else if (!success && (invalidCodeCount > 0 || invalidCodeThreshold > 0))
		{
			EventReceiver.TriggerEvent("ShowCodeIncorrect", new object[]
			{
				true
			});
			this.DisplayError("LOC_InvalidCode");
		}
		else if (success && (invalidCodeCount > 0 || invalidCodeThreshold > 0))
		{
			EventReceiver.TriggerEvent("ShowCodeIncorrect", new object[]
			{
				true
			});
			this.DisplayError("LOC_RegisterZingError");
		}
		else
		{
			// Only success with both counts at 0 shows the check mark and moves from step 2 to
			// step 3.
			EventReceiver.TriggerEvent("ShowCodeCheckMark", new object[]
			{
				true
			});
			EventReceiver.TriggerEvent("ShowReigstrationStep2", new object[]
			{
				false
			});
			EventReceiver.TriggerEvent("ShowReigstrationStep3", new object[]
			{
				true
			});
		}
	}

	private void NameZing(GSFPlayerAvatar avatar)
	{
		// Restores the name field's hint and resets the name indicators and Next before naming
		// this avatar.
		if (this.mNameInput != null)
		{
			this.mNameInput.text = this.mOriginalNameHint;
			this.mNameInput.textColor = this.mOriginalNameColour;
		}
		EventReceiver.TriggerEvent("ShowNameQuestionMark", new object[]
		{
			true
		});
		EventReceiver.TriggerEvent("ShowNameCheckMark", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowNameIncorrect", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("NextButtonDisabled", null);
		this.mNextEnabled = false;
		this.mState = AWRegisterAvatar.UIState.Name;
		// If "NameZingRequest" is already registered, AddEventDelegate keeps the old handler and
		// NameZingHandler is not added.
		this.AddEventDelegate("NameZingRequest", new EventDelegate.EvntDelegate(this.NameZingHandler));
		GameObject configObject = GameObject.Find("_Config");
		LoadLoginScene loginScene = configObject.GetComponent<LoadLoginScene>();
		if (loginScene != null)
		{
			// The avatar loads on the OffScreen layer, then AnimateAvatarUp positions it and runs
			// the reveal.
			loginScene.LoadAvatar(avatar, RaycastLayer.OffScreen, new LoadLoginScene.OnAvatarLoaded(this.AnimateAvatarUp), null);
		}
		else
		{
			AvatarAssembler avatarAssembler = new AvatarAssembler(avatar, RaycastLayer.OffScreen);
			avatarAssembler.LoadAvatar(new AvatarAssembler.LoadAvatarCallback(this.AnimateAvatarUp));
		}
	}

	private void NameZingHandler(object param)
	{
		EventReceiver.TriggerEvent("NextButtonDisabled", null);
		this.mNextEnabled = false;
		string enteredName = string.Empty;
		if (this.mNameInput != null)
		{
			enteredName = this.mNameInput.text;
		}
		// The same validation as NameDefaultZingHandler, but RenameZing is called without passing
		// an avatar.
		if (this.mNameInput != null && this.mNameInput.textColor == Color.black && enteredName.Trim().Length != 0 && this.mNameInput.text.Length <= this.mNameLength)
		{
			if (this.ValidName(enteredName))
			{
				this.mState = AWRegisterAvatar.UIState.Idle;
				JournalRegistrationServices.Instance.RenameZing(new IJournalServices.JournalRenameZingSvcResponse(this.RenameZingHandler), this.mNameInput.text);
			}
			else
			{
				EventReceiver.TriggerEvent("ShowNameQuestionMark", new object[]
				{
					false
				});
				EventReceiver.TriggerEvent("ShowNameCheckMark", new object[]
				{
					false
				});
				EventReceiver.TriggerEvent("ShowNameIncorrect", new object[]
				{
					true
				});
				EventReceiver.TriggerEvent("NextButtonEnabled", null);
				this.DisplayError("LOC_RenameZingCharactersError");
			}
		}
		else
		{
			EventReceiver.TriggerEvent("ShowNameQuestionMark", new object[]
			{
				false
			});
			EventReceiver.TriggerEvent("ShowNameCheckMark", new object[]
			{
				false
			});
			EventReceiver.TriggerEvent("ShowNameIncorrect", new object[]
			{
				true
			});
			this.DisplayError("LOC_EmptyZingNameError");
		}
	}

	private bool ValidName(string name)
	{
		// Only ASCII letters A to Z and a to z pass: "Anna" is true, "Anna B" fails on the space.
		// An empty string returns true, so callers must check the trimmed length first.
		bool valid = true;
		for (int i = 0; i < name.Length; i++)
		{
			if (valid)
			{
				char c = name[i];
				if ((c < 'A' || c > 'Z') && (c < 'a' || c > 'z'))
				{
					valid = false;
				}
			}
		}
		return valid;
	}

	private void RenameZingHandler(string name, GSFPlayerAvatar avatar)
	{
		EventReceiver.TriggerEvent("NextButtonEnabled", null);
		this.mNextEnabled = true;
		this.mState = AWRegisterAvatar.UIState.Name;
		EventReceiver.TriggerEvent("ShowNameQuestionMark", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowNameCheckMark", new object[]
		{
			name != string.Empty
		});
		EventReceiver.TriggerEvent("ShowNameIncorrect", new object[]
		{
			name == string.Empty
		});
		// Same outcome rules as RenameDefaultZingHandler; success goes on to a server-side avatar
		// update, not a local add.
		if (name == null)
		{
			this.DisplayError("LOC_RenameZingSystemError");
		}
		else if (name == string.Empty)
		{
			this.DisplayError("LOC_RenameNewZingError");
		}
		else
		{
			// Kept in a field because AvatarUpdatedHandler's signature does not carry the avatar.
			this.mNewAvatar = avatar;
			this.mNewAvatar.name = name;
			AvatarManager.Instance.UpdateAvatar(new GSFSession.CallResponseHandler(this.AvatarUpdatedHandler), this.mNewAvatar.oid);
		}
	}

	private void AvatarUpdatedHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		// The response is not checked; reaching this handler makes the renamed avatar the active
		// one and moves on to step 1.
		ClientManager.Instance.player.activePlayerAvatar = this.mNewAvatar;
		EventReceiver.TriggerEvent("ShowReigstrationStep3", new object[]
		{
			false
		});
		EventReceiver.TriggerEvent("ShowReigstrationStep1", new object[]
		{
			true
		});
		this.mState = AWRegisterAvatar.UIState.Select;
		if (this.mPlayer != null)
		{
			AnimationClip clip = this.mPlayer.GetComponent<Animation>().GetClip("cheer");
			if (clip != null)
			{
				// Cheers on mAvatar, the avatar NameZing loaded.
				GameObject animationObj = this.mAvatar.GetComponentInChildren<Animation>().gameObject;
				animationObj.GetComponent<Animation>().AddClip(clip, "cheer");
				animationObj.GetComponent<Animation>().Play("cheer", PlayMode.StopAll);
				base.StartCoroutine(this.PlayIdleAnimation(animationObj.GetComponent<Animation>(), clip.length));
			}
		}
	}

	private void AnimateAvatarUp(GameObject avatar, object param)
	{
		float revealUpLength = 0f;
		// The loaded avatar is kept for later steps.
		this.mAvatar = avatar;
		this.mAvatar.name = "LoginScreenAvatar";
		if (this.mPlayer != null && this.mPlayer.GetComponent<Animation>() != null)
		{
			AnimationClip revealUpClip = this.mPlayer.GetComponent<Animation>().GetClip("registrationRevealUp");
			AnimationClip revealDownClip = this.mPlayer.GetComponent<Animation>().GetClip("registrationRevealDown");
			this.mAvatar.transform.position = this.mPlayer.transform.position;
			this.mAvatar.transform.rotation = this.mPlayer.transform.rotation;
			this.mPlayer.GetComponent<Animation>().Play("registrationRevealUp");
			// Only when both reveal clips exist is the avatar hidden and the delay set; otherwise
			// AnimateAvatarDown runs with no wait.
			if (revealUpClip != null && revealDownClip != null)
			{
				revealUpLength = revealUpClip.length;
				GameObject animationObj = this.mAvatar.GetComponentInChildren<Animation>().gameObject;
				animationObj.GetComponent<Animation>().AddClip(revealUpClip, "registrationRevealUp");
				animationObj.GetComponent<Animation>().AddClip(revealDownClip, "registrationRevealDown");
				animationObj.GetComponent<Animation>().Play("registrationRevealUp", PlayMode.StopAll);
				this.mAvatar.SetActiveRecursively(false);
			}
		}
		GameObject cinematic = GameObject.Find("registrationForegroundCinematic");
		if (cinematic != null && cinematic.GetComponent<Animation>() != null)
		{
			cinematic.GetComponent<Animation>().Play("registrationRevealCinematic");
		}
		base.StartCoroutine(this.AnimateAvatarDown(revealUpLength));
	}

	private IEnumerator AnimateAvatarDown(float time)
	{
		float animationLength = 0f;
		yield return new WaitForSeconds(time);
		// After the reveal-up, the placeholder goes off-screen and the avatar is shown on the
		// Avatar layer, swapping them mid-reveal.
		if (this.mPlayer != null)
		{
			this.ChangeLayer(this.mPlayer, RaycastLayer.OffScreen);
		}
		// The avatar is activated before ChangeLayer, since GetComponentsInChildren without
		// includeInactive skips inactive objects.
		this.mAvatar.SetActiveRecursively(true);
		this.ChangeLayer(this.mAvatar, RaycastLayer.Avatar);
		GameObject animationObj = this.mAvatar.GetComponentInChildren<Animation>().gameObject;
		if (this.mPlayer != null)
		{
			this.mPlayer.GetComponent<Animation>().Play("registrationRevealDown");
		}
		animationObj.GetComponent<Animation>().Play("registrationRevealDown", PlayMode.StopAll);
		// Idle starts after the reveal-down clip's length, or right away if the clip is missing.
		AnimationClip clip = animationObj.GetComponent<Animation>().GetClip("registrationRevealDown");
		if (clip != null)
		{
			animationLength = clip.length;
		}
		base.StartCoroutine(this.PlayIdleAnimation(animationObj.GetComponent<Animation>(), animationLength));
		yield break;
	}

	private IEnumerator PlayIdleAnimation(Animation animation, float time)
	{
		yield return new WaitForSeconds(time);
		// The idle clip is taken from whichever avatar owns the animation passed in.
		GameObject owner = (animation != null && this.mAvatar != null && animation.transform.IsChildOf(this.mAvatar.transform)) ? this.mAvatar : this.mDefaultAvatar;
		// Does nothing if the animation or avatar has gone, or if it has no CharacterAnimations or
		// idle list.
		if (animation != null && owner != null)
		{
			CharacterAnimations charAnim = owner.GetComponent<CharacterAnimations>();
			if (charAnim != null && charAnim.idles != null)
			{
				if (charAnim.idles.Length == 0)
				{
					Debugger.LogError("Error: Character Animations script doesn't have an idle animation.");
				}
				else if (charAnim.idles[0] != null)
				{
					if (animation.GetClip(charAnim.idles[0].name) == null)
					{
						animation.AddClip(charAnim.idles[0], charAnim.idles[0].name);
					}
					animation.Play(charAnim.idles[0].name);
				}
			}
		}
		yield break;
	}

	private void AnimateCamera()
	{
		float cameraClipLength = 0f;
		GameObject cameraObject = GameObject.Find("Main_Camera_register_page");
		if (cameraObject != null && cameraObject.GetComponent<Animation>() != null)
		{
			// StartLogin waits for this camera clip's length, or 0 without a camera or clip.
			cameraObject.GetComponent<Animation>().Play("Login_register_page2");
			AnimationClip clip = cameraObject.GetComponent<Animation>().GetClip("Login_register_page2");
			if (clip != null)
			{
				cameraClipLength = clip.length;
			}
		}
		base.StartCoroutine(this.StartLogin(cameraClipLength));
	}

	private IEnumerator StartLogin(float time)
	{
		yield return new WaitForSeconds(time);
		// Avatars hidden during the jump or reveal are shown again before login, and the
		// placeholder is moved off-screen.
		this.mDefaultAvatar.SetActiveRecursively(true);
		this.ChangeLayer(this.mDefaultAvatar, RaycastLayer.Avatar);
		if (this.mAvatar != null)
		{
			this.mAvatar.SetActiveRecursively(true);
			this.ChangeLayer(this.mAvatar, RaycastLayer.Avatar);
		}
		if (this.mPlayer != null)
		{
			this.ChangeLayer(this.mPlayer, RaycastLayer.OffScreen);
		}
		RuleEngineEventManager.Instance.PerformEvent(RuleEngineEventManager.Actions.PageHit, RuleEngineEventManager.BIElements.Return, null, new List<string>
		{
			"TutorialStep1",
			"TutorialStep1"
		});
		GameObject configObject = GameObject.Find("_Config");
		LoadLoginScene loginScene = configObject.GetComponent<LoadLoginScene>();
		// With LoadLoginScene present, a named avatar is passed through UpdateAvatar, otherwise
		// the login avatar is loaded; without it ClientManager starts the login.
		if (loginScene != null)
		{
			if (this.mAvatar == null)
			{
				loginScene.LoadLoginAvatar();
			}
			else
			{
				loginScene.UpdateAvatar(this.mAvatar, null);
			}
		}
		else
		{
			ClientManager.Instance.StartLogin();
		}
		yield break;
	}

	private void ChangeLayer(GameObject root, int layer)
	{
		if (root != null)
		{
			// The root is included in the results; inactive descendants are skipped, so callers
			// activate objects before changing their layer.
			Transform[] transforms = root.GetComponentsInChildren<Transform>();
			for (int i = 0; i < transforms.Length; i++)
			{
				transforms[i].gameObject.layer = layer;
			}
		}
	}

	private void AddEventDelegate(string eventName, EventDelegate.EvntDelegate eventHandler)
	{
		bool alreadyRegistered = false;
		// Names are stored with the ": Click" suffix, e.g. "NewCapchaRequest: Click"; a duplicate
		// name is ignored, so the first handler registered wins.
		for (int i = this.mEventDelegates.Count - 1; i >= 0; i--)
		{
			if (this.mEventDelegates[i].eventName == eventName + ": Click")
			{
				alreadyRegistered = true;
			}
		}
		if (!alreadyRegistered)
		{
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.eventName = eventName + ": Click";
			eventDelegate.callback = eventHandler;
			EventReceiver.RegisterEvent(eventDelegate);
			this.mEventDelegates.Add(eventDelegate);
		}
	}

	private void RemoveEventDelegate(string eventName)
	{
		// Walking backwards keeps RemoveAt from skipping the element after a removed one.
		for (int i = this.mEventDelegates.Count - 1; i >= 0; i--)
		{
			if (this.mEventDelegates[i].eventName == eventName + ": Click")
			{
				EventReceiver.UnregisterEvent(this.mEventDelegates[i]);
				this.mEventDelegates.RemoveAt(i);
			}
		}
	}

	private void DisplayError(string key)
	{
		// The "LOC_Error" title and the message are both looked up in Localization before the
		// warning dialog opens.
		string title = Localization.Instance.Get("LOC_Error");
		string message = Localization.Instance.Get(key);
		MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, title, message);
	}
}
