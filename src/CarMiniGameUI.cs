/*
 * Drives a car minigame's screens from a widget layout. The Load_ methods look up named widgets
 * under a root and cache them in fields, and each stops with false at the first widget missing.
 * The Show_ methods switch those cached widgets on or off and fill in their text. Button presses
 * reach the OnClick_ handlers through USEventListener scripts, and those handlers forward to
 * delegates stored by SetCallBack. The end screen reads medal and coin state from
 * CarTimerGameController and shows the earned medal, then after USCarUITimer delays it shows the
 * coins and finally the new summary widget.
 */
using UnityEngine;

public class CarMiniGameUI : BaseMiniGameUI
{
	/// <summary>
	/// Shared callback signature; each OnClick_ handler invokes its delegate with null as the
	/// argument.
	/// </summary>
	public delegate void OnClickButton(object parms);

	private UIWidget mStarter;
	private UISubPicture mStart0;
	private UISubPicture mStart1;
	private UISubPicture mStart2;
	private UISubPicture mStart3;
	private UITextArea mCountdownTxt;

	private UIWidget mTop;
	private UISubPicture mDashboard;
	private UISubPicture mPointsBG;
	private UISubPicture mTimerBG;
	private UISubPicture mCoinsBG;
	private UITextArea mScoreTxt;
	private UITextArea mCoinsTxt;
	private UITextArea mTimerTxt;

	private UIWidget mSummary;
	private UIWidget mSummary1;
	private UISubPicture mSummaryPanel1;
	private UITextArea mTextLeftTxt1;
	private UITextArea mTextRightTxt1;

	private UIWidget mSummary2;
	private UISubPicture mSummaryPanel2;
	private UITextArea mTextLeftTxt2;
	private UITextArea mTextRightTxt2;

	private UIWidget mSummary3;
	private UISubPicture mSummaryPanel3;
	private UITextArea mTextLeftTxt3;
	private UITextArea mTextRightTxt3;

	private UIWidget mPlayerLeft;
	//Player Left Animator
	private UIWidget [] mPlayerIndicators = new UIWidget[5];
	/// <summary>
	/// Five slots filled by index in Load_PlaysLeft; each indicator widget holds a No Play picture
	/// and a Play Left picture, and the Play Left ones display the star count.
	/// </summary>
	private UISubPicture [] mNoPlay = new UISubPicture[5];
	private UISubPicture [] mPlayLeft = new UISubPicture[5];

	private UISubPicture mSummaryPanel;
	private UITextArea mTextRightTxt;

	private UIWidget mHeader;
	private UISubPicture mSummaryBG;
	private UITextArea mSummaryTxt;

	private UIWidget mPlayAgain;
	private UIButton mPlayBtn;
	private UITextArea mPlayTxt;

	private UIWidget mCancel;
	private UIButton mCancelBtn;
	private UITextArea mCancelTxt;

	private UIWidget mPlayUI;
	private UIWidget mPlayUI_Left;
	//Player Left Animator
	private UIWidget [] mPlayUI_PlayerIndicators = new UIWidget[5];
	/// <summary>
	/// Same five-slot layout as the summary indicators, but filled by Load_Play for the pre-game
	/// screen.
	/// </summary>
	private UISubPicture [] mPlayUI_NoPlay = new UISubPicture[5];
	private UISubPicture [] mPlayUI_PlayLeft = new UISubPicture[5];
	private UISubPicture mPlayUI_SummaryPanel;
	private UITextArea mPlayUI_TextRightTxt;

	private UIWidget mPlayUI_Header;
	private UISubPicture mPlayUI_Header_PanelBack;
	private UITextArea mPlayUI_Header_TextCenterTxt;

	private UITextArea mPlayUI_BodyTxt;

	private UIWidget mPlayUI_Go;
	private UIButton mPlayUI_Go_Btn;
	private UITextArea mPlayUI_Go_Txt;

	/// <summary>
	/// Set only through SetCallBack; any of them may be null, and then the matching click handler
	/// does nothing.
	/// </summary>
	private OnClickButton mPlayFunc;
	private OnClickButton mCancelFunc;
	private OnClickButton mGoFunc;

	//Jank Code For New UI
	private UIWidget mNewSummary;
	/// <summary>
	/// Assigned by Load_Sub_Play and Load_Sub_Cancel, which wire them to OnClick_Play and
	/// OnClick_Cancel.
	/// </summary>
	private UIButton playAgainBut;
	private UIButton endBut;
	private UIWidget mNewStart;

	/// <summary>
	/// Panel for the end sequence; it carries the USCarUITimer that steps from the medal, to coins,
	/// to the new summary.
	/// </summary>
	private UIWidget mMedalSummary;
	private UISubPicture bronzeText;
	private UISubPicture silverText;
	private UISubPicture goldText;
	private UITextArea coinText;
	private UISubPicture brozeIcon;
	private UISubPicture silverIcon;
	private UISubPicture goldIcon;
	private UISubPicture coinIcon;

	/// <summary>
	/// Start-of-game medal tally; Show_StartMedals fills the three count labels and toggles it.
	/// </summary>
	private UIWidget mMedal;
	private UITextArea brozeNum;
	private UITextArea silverNum;
	private UITextArea goldNum;

	public CarMiniGameUI(string layoutName, string skinName, string rootNameOfLayout, string playerName) : base(layoutName, skinName, rootNameOfLayout, playerName)
	{

	}
	/// <summary>
	/// Returns true whatever base.OnInit reports.
	/// </summary>
	protected override bool OnInit()
	{
		base.OnInit();
		return true;
	}
	/// <summary>
	/// Two-level lookup: finds parentname under root, then childName under that parent. If the
	/// parent is missing it returns null and does not search root for the child.
	/// </summary>
	UIWidget FindWidget(string parentname, string childName, UIWidget root)
	{
		UIWidget result = null;
		UIWidget parent = root.FindWidget(parentname, true);
		if (parent != null)
		{
			result = parent.FindWidget(childName, true);
		}

		return result;
	}
	/// <summary>
	/// Attaches a listener that routes presses of the red button to OnClick_Cancel. The result is
	/// not checked for null, so the button must exist under root. Returns true whenever it
	/// completes.
	/// </summary>
	bool Load_Sub_Cancel(UIWidget root)
	{
		endBut = root.FindWidget("Red Button", true) as UIButton;
		USEventListener listner = endBut.AddScript<USEventListener>();
		listner.onMouseButton = OnClick_Cancel;
		return true;
	}
	/// <summary>
	/// Works like Load_Sub_Cancel for the green button, but its lookup passes no second argument.
	/// It returns true whenever it completes.
	/// </summary>
	bool Load_Sub_Play(UIWidget root)
	{
		playAgainBut = root.FindWidget("Green Button") as UIButton;
		USEventListener listner = playAgainBut.AddScript<USEventListener>();
		listner.onMouseButton = OnClick_Play;
		return true;
	}

	/// <summary>
	/// Caches the pre-game screen: the plays-left panel with five indicators, a header, a body text
	/// and a Go button. Any missing widget ends the load with false, and fields further down are
	/// left as they were. The Go listener is attached before the Go text is looked up, so the
	/// button is already wired even when that text is missing.
	/// </summary>
	bool Load_Play(UIWidget root)
	{
		mPlayUI = root.FindWidget("Play");
		if (mPlayUI == null)
		{
			return false;
		}
		mPlayUI_Left = mPlayUI.FindWidget("Plays Left");
		if (mPlayUI_Left == null)
		{
			return false;
		}
		mPlayUI_SummaryPanel = mPlayUI_Left.FindWidget("Summary Panel") as UISubPicture;
		if (mPlayUI_SummaryPanel == null)
		{
			return false;
		}
		mPlayUI_TextRightTxt = mPlayUI_Left.FindWidget("Text Right") as UITextArea;
		if (mPlayUI_TextRightTxt == null)
		{
			return false;
		}
		// Indicator names carry 1-based suffixes: i = 0 looks up "Play Indicators 1" and i = 4
		// looks up "Play Indicators 5".
		for (int i=0; i<5; ++i)
		{
			mPlayUI_PlayerIndicators[i] = mPlayUI_Left.FindWidget("Play Indicators "+(i+1));
			if (mPlayUI_PlayerIndicators[i] == null)
			{
				return false;
			}
			mPlayUI_NoPlay[i] = mPlayUI_PlayerIndicators[i].FindWidget("No Play") as UISubPicture;
			if (mPlayUI_NoPlay[i] == null)
			{
				return false;
			}
			mPlayUI_PlayLeft[i] = mPlayUI_PlayerIndicators[i].FindWidget("Play Left") as UISubPicture;
			if (mPlayUI_PlayLeft[i] == null)
			{
				return false;
			}
		}
		mPlayUI_Header = mPlayUI.FindWidget("Header");
		if (mPlayUI_Header == null)
		{
			return false;
		}
		mPlayUI_Header_PanelBack = mPlayUI_Header.FindWidget("Panel Back") as UISubPicture;
		if (mPlayUI_Header_PanelBack == null)
		{
			return false;
		}
		mPlayUI_Header_TextCenterTxt = mPlayUI_Header.FindWidget("Text Center") as UITextArea;
		if (mPlayUI_Header_TextCenterTxt == null)
		{
			return false;
		}
		mPlayUI_BodyTxt = mPlayUI.FindWidget("Body") as UITextArea;
		if (mPlayUI_BodyTxt == null)
		{
			return false;
		}
		mPlayUI_Go = mPlayUI.FindWidget("Go Button");
		if (mPlayUI_Go == null)
		{
			return false;
		}
		mPlayUI_Go_Btn = mPlayUI_Go.FindWidget("Green Button") as UIButton;
		if (mPlayUI_Go_Btn == null)
		{
			return false;
		}
		USEventListener listener = mPlayUI_Go_Btn.AddScript<USEventListener>();
		listener.onMouseButton = OnClick_Go;
		mPlayUI_Go_Txt = mPlayUI_Go.FindWidget("Text Center") as UITextArea;
		if (mPlayUI_Go_Txt == null)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Caches the countdown lights used by Show_Starter: mStart0 is the go light, mStart1 to
	/// mStart3 are the count lights, and mCountdownTxt shows the number.
	/// </summary>
	bool Load_Starter(UIWidget root)
	{
		mStarter = root.FindWidget("Starter");
		if (mStarter == null)
		{
			return false;
		}
		mStart0 = mStarter.FindWidget("Go Green") as UISubPicture;
		if (mStart0 == null)
		{
			return false;
		}
		mStart1 = mStarter.FindWidget("Start 1") as UISubPicture;
		if (mStart1 == null)
		{
			return false;
		}
		mStart2 = mStarter.FindWidget("Start 2") as UISubPicture;
		if (mStart2 == null)
		{
			return false;
		}
		mStart3 = mStarter.FindWidget("Start 3") as UISubPicture;
		if (mStart3 == null)
		{
			return false;
		}
		mCountdownTxt = mStarter.FindWidget("Countdown") as UITextArea;
		if (mCountdownTxt == null)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Caches the in-race dashboard. mTimerTxt is bound to the widget named "Points Text", and
	/// Show_Top writes the mm:ss time into it.
	/// </summary>
	bool Load_Top(UIWidget root)
	{
		mTop = root.FindWidget("Top");
		if (mTop == null)
		{
			return false;
		}
		mDashboard = mTop.FindWidget("Dashboard") as UISubPicture;
		if (mDashboard == null)
		{
			return false;
		}
		mPointsBG = mTop.FindWidget("Points Background") as UISubPicture;
		if (mPointsBG == null)
		{
			return false;
		}
		mTimerBG = mTop.FindWidget("Timer Background") as UISubPicture;
		if (mTimerBG == null)
		{
			return false;
		}
		mCoinsBG = mTop.FindWidget("Coins Background") as UISubPicture;
		if (mCoinsBG == null)
		{
			return false;
		}
		mScoreTxt = mTop.FindWidget("Score Text") as UITextArea;
		if (mScoreTxt == null)
		{
			return false;
		}
		mCoinsTxt = mTop.FindWidget("Coins Text") as UITextArea;
		if (mCoinsTxt == null)
		{
			return false;
		}
		mTimerTxt = mTop.FindWidget("Points Text") as UITextArea;
		if (mTimerTxt == null)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Load_Summary1, 2 and 3 differ only in the row name they search for. Each caches one panel
	/// with its left and right text areas.
	/// </summary>
	bool Load_Summary1(UIWidget root)
	{
		mSummary1 = root.FindWidget("Summary 1");
		if (mSummary1 == null)
		{
			return false;
		}
		mSummaryPanel1 = mSummary1.FindWidget("Summary Panel") as UISubPicture;
		if (mSummaryPanel1 == null)
		{
			return false;
		}
		mTextLeftTxt1 = mSummary1.FindWidget("Text Left") as UITextArea;
		if (mTextLeftTxt1 == null)
		{
			return false;
		}
		mTextRightTxt1 = mSummary1.FindWidget("Text Right") as UITextArea;
		if (mTextRightTxt1 == null)
		{
			return false;
		}
		return true;
	}
	bool Load_Summary2(UIWidget root)
	{
		mSummary2 = root.FindWidget("Summary 2");
		if (mSummary2 == null)
		{
			return false;
		}
		mSummaryPanel2 = mSummary2.FindWidget("Summary Panel") as UISubPicture;
		if (mSummaryPanel2 == null)
		{
			return false;
		}
		mTextLeftTxt2 = mSummary2.FindWidget("Text Left") as UITextArea;
		if (mTextLeftTxt2 == null)
		{
			return false;
		}
		mTextRightTxt2 = mSummary2.FindWidget("Text Right") as UITextArea;
		if (mTextRightTxt2 == null)
		{
			return false;
		}
		return true;
	}
	bool Load_Summary3(UIWidget root)
	{
		mSummary3 = root.FindWidget("Summary 3");
		if (mSummary3 == null)
		{
			return false;
		}
		mSummaryPanel3 = mSummary3.FindWidget("Summary Panel") as UISubPicture;
		if (mSummaryPanel3 == null)
		{
			return false;
		}
		mTextLeftTxt3 = mSummary3.FindWidget("Text Left") as UITextArea;
		if (mTextLeftTxt3 == null)
		{
			return false;
		}
		mTextRightTxt3 = mSummary3.FindWidget("Text Right") as UITextArea;
		if (mTextRightTxt3 == null)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Has the same shape as the plays-left block in Load_Play, but fills the summary screen's
	/// fields, which Show_Summary later uses.
	/// </summary>
	bool Load_PlaysLeft(UIWidget root)
	{
		mPlayerLeft = root.FindWidget("Plays Left");
		if (mPlayerLeft == null)
		{
			return false;
		}
		mSummaryPanel = mPlayerLeft.FindWidget("Summary Panel") as UISubPicture;
		if (mSummaryPanel == null)
		{
			return false;
		}
		mTextRightTxt = mPlayerLeft.FindWidget("Text Right") as UITextArea;
		if (mTextRightTxt == null)
		{
			return false;
		}
		for (int i=0; i<5; ++i)
		{
			mPlayerIndicators[i] = mPlayerLeft.FindWidget("Play Indicators "+(i+1));
			if (mPlayerIndicators[i] == null)
			{
				return false;
			}
			mNoPlay[i] = mPlayerIndicators[i].FindWidget("No Play") as UISubPicture;
			if (mNoPlay[i] == null)
			{
				return false;
			}
			mPlayLeft[i] = mPlayerIndicators[i].FindWidget("Play Left") as UISubPicture;
			if (mPlayLeft[i] == null)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Caches the summary header; Show_Summary puts the summary text into its centre text area.
	/// </summary>
	bool Load_Header(UIWidget root)
	{
		mHeader = root.FindWidget("Header");
		if (mHeader == null)
		{
			return false;
		}
		mSummaryBG = mHeader.FindWidget("Summary Header Background") as UISubPicture;
		if (mSummaryBG == null)
		{
			return false;
		}
		mSummaryTxt = mHeader.FindWidget("Text Center") as UITextArea;
		if (mSummaryTxt == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Gives the root and every cached widget the same visibility, and skips any widget that was
	/// never found. The four new-UI widgets at the end are set without a null check, so they must
	/// be assigned before ShowAll runs.
	/// </summary>
	override public void ShowAll(bool visible)
	{
		if (rootWidget!=null)
		{
			rootWidget.visible = visible;
		}
		if (mStarter != null)
		{
			mStarter.visible = visible;
		}
		if (mStart0!=null)
		{
			mStart0.visible = visible;
		}
		if (mStart1!=null)
		{
			mStart1.visible = visible;
		}
		if (mStart2!=null)
		{
			mStart2.visible = visible;
		}
		if (mStart3!=null)
		{
			mStart3.visible = visible;
		}
		if (mCountdownTxt!=null)
		{
			mCountdownTxt.visible = visible;
		}
		if (mPlayAgain!=null)
		{
			mPlayAgain.visible = visible;
		}
		if (mPlayBtn!=null)
		{
			mPlayBtn.visible = visible;
		}
		if (mPlayTxt!=null)
		{
			mPlayTxt.visible = visible;
		}
		if (mCancel!=null)
		{
			mCancel.visible = visible;
		}
		if (mCancelBtn!=null)
		{
			mCancelBtn.visible = visible;
		}
		if (mCancelTxt!=null)
		{
			mCancelTxt.visible = visible;
		}
		if (mTop!=null)
		{
			mTop.visible = visible;
		}
		if (mDashboard!=null)
		{
			mDashboard.visible = visible;
		}
		if (mPointsBG!=null)
		{
			mPointsBG.visible = visible;
		}
		if (mTimerBG!=null)
		{
			mTimerBG.visible = visible;
		}
		if (mCoinsBG!=null)
		{
			mCoinsBG.visible = visible;
		}
		if (mScoreTxt!=null)
		{
			mScoreTxt.visible = visible;
		}
		if (mCoinsTxt!=null)
		{
			mCoinsTxt.visible = visible;
		}
		if (mTimerTxt!=null)
		{
			mTimerTxt.visible = visible;
		}
		if (mSummary1!=null)
		{
			mSummary1.visible = visible;
		}
		if (mSummaryPanel1!=null)
		{
			mSummaryPanel1.visible = visible;
		}
		if (mTextLeftTxt1!=null)
		{
			mTextLeftTxt1.visible = visible;
		}
		if (mTextRightTxt1!=null)
		{
			mTextRightTxt1.visible = visible;
		}

		if (mSummary2!=null)
		{
			mSummary2.visible = visible;
		}
		if (mSummaryPanel2!=null)
		{
			mSummaryPanel2.visible = visible;
		}
		if (mTextLeftTxt2!=null)
		{
			mTextLeftTxt2.visible = visible;
		}
		if (mTextRightTxt2!=null)
		{
			mTextRightTxt2.visible = visible;
		}
		
		if (mSummary3!=null)
		{
			mSummary3.visible = visible;
		}
		if (mSummaryPanel3!=null)
		{
			mSummaryPanel3.visible = visible;
		}
		if (mTextLeftTxt3!=null)
		{
			mTextLeftTxt3.visible = visible;
		}
		if (mTextRightTxt3!=null)
		{
			mTextRightTxt3.visible = visible;
		}

		if (mHeader!=null)
		{
			mHeader.visible = visible;
		}
		if (mSummaryBG!=null)
		{
			mSummaryBG.visible = visible;
		}
		if (mSummaryTxt!=null)
		{
			mSummaryTxt.visible = visible;
		}
		if (mPlayerLeft != null)
		{
			mPlayerLeft.visible = visible;
		}
		if (mSummaryPanel != null)
		{
			mSummaryPanel.visible = visible;
		}
		if (mTextRightTxt != null)
		{
			mTextRightTxt.visible = visible;
		}
		for (int i = 0; i < 5; ++i)
		{
			if (mPlayerIndicators[i] != null)
			{
				mPlayerIndicators[i].visible = visible;
			}
			if (mNoPlay[i] != null)
			{
				mNoPlay[i].visible = visible;
			}
			if (mPlayLeft[i] != null)
			{
				mPlayLeft[i].visible = visible;
			}
		}
		if (mPlayUI != null)
		{
			mPlayUI.visible = visible;
		}
		if (mPlayUI_Left != null)
		{
			mPlayUI_Left.visible = visible;
		}
		if (mPlayUI_SummaryPanel != null)
		{
			mPlayUI_SummaryPanel.visible = visible;
		}
		if (mPlayUI_TextRightTxt != null)
		{
			mPlayUI_TextRightTxt.visible = visible;
		}
		for (int i = 0; i < 5; ++i)
		{
			if (mPlayUI_PlayerIndicators[i] != null)
			{
				mPlayUI_PlayerIndicators[i].visible = visible;
			}
			if (mPlayUI_NoPlay[i] != null)
			{
				mPlayUI_NoPlay[i].visible = visible;
			}
			if (mPlayUI_PlayLeft[i] != null)
			{
				mPlayUI_PlayLeft[i].visible = visible;
			}
		}
		if (mPlayUI_Header != null)
		{
			mPlayUI_Header.visible = visible;
		}
		if (mPlayUI_Header_PanelBack != null)
		{
			mPlayUI_Header_PanelBack.visible = visible;
		}
		if (mPlayUI_Header_TextCenterTxt != null)
		{
			mPlayUI_Header_TextCenterTxt.visible = visible;
		}
		if (mPlayUI_BodyTxt != null)
		{
			mPlayUI_BodyTxt.visible = visible;
		}
		if (mPlayUI_Go != null)
		{
			mPlayUI_Go.visible = visible;
		}
		if (mPlayUI_Go_Btn != null)
		{
			mPlayUI_Go_Btn.visible = visible;
		}
		if (mPlayUI_Go_Txt != null)
		{
			mPlayUI_Go_Txt.visible = visible;
		}

		mNewSummary.visible = visible;
		mMedal.visible = visible;
		mNewStart.visible = visible;
		mMedalSummary.visible = visible;
	}

	/// <summary>
	/// These overrides only forward to the base class.
	/// </summary>
	public override void OnWinGame()
	{
		base.OnWinGame();
	}
	
	public override void OnEndGame()
	{
		base.OnEndGame();
	}
	
	public override void OnRestartGame()
	{
		base.OnRestartGame();
	}
	/// <summary>
	/// Shows the traffic-light countdown for time 3, 2, 1 or 0. The lights build up: 3 shows Start
	/// 3, 2 adds Start 2, 1 adds Start 1, and 0 hides all three and shows the go light. Any other
	/// time value leaves the lights as they were. Passing visible false turns off every light and
	/// the number.
	/// </summary>
	public void Show_Starter(bool visible, int time)
	{
		if (rootWidget!=null)
		{
			rootWidget.visible = visible;
		}
		if (mStarter != null)
		{
			mStarter.visible = visible;
		}

		if (!visible)
		{
			mStart0.visible = false;
			mStart1.visible = false;
			mStart2.visible = false;
			mStart3.visible = false;
			mCountdownTxt.visible = false;
		}
		else
		{
			switch(time)
			{
			case 3:
				mStart0.visible = false;
				mStart1.visible = false;
				mStart2.visible = false;
				mStart3.visible = true;
				break;
			case 2:
				mStart0.visible = false;
				mStart1.visible = false;
				mStart2.visible = true;
				mStart3.visible = true;
				break;
			case 1:
				mStart0.visible = false;
				mStart1.visible = true;
				mStart2.visible = true;
				mStart3.visible = true;
				break;
			case 0:
				mStart0.visible = true;
				mStart1.visible = false;
				mStart2.visible = false;
				mStart3.visible = false;
				break;
			}
			// The number is shown only while time is above zero. For example, time 2 displays "2",
			// and time 0 hides the number so only the go light remains.
			if (mCountdownTxt != null && time > 0)
			{
				mCountdownTxt.visible = visible;
				mCountdownTxt.text = time.ToString();
			}
			else
			{
				mCountdownTxt.visible = false;
			}
		}
	}
	/// <summary>
	/// Updates and shows the dashboard values. Each widget is null-checked on its own, so a missing
	/// one is skipped without stopping the rest.
	/// </summary>
	public void Show_Top(bool visible, int score, int coin, int timer)
	{
		if (rootWidget!=null)
		{
			rootWidget.visible = visible;
		}
		if (mTop != null)
		{
			mTop.visible = visible;
		}
		if (mDashboard != null)
		{
			mDashboard.visible = visible;
		}
		if (mPointsBG != null)
		{
			mPointsBG.visible = visible;
		}
		if (mTimerBG != null)
		{
			mTimerBG.visible = visible;
		}
		if (mCoinsBG != null)
		{
			mCoinsBG.visible = visible;
		}
		if (mScoreTxt != null)
		{
			mScoreTxt.visible = visible;
			mScoreTxt.text = score.ToString();
		}
		if (mCoinsTxt != null)
		{
			mCoinsTxt.visible = visible;
			mCoinsTxt.text = coin.ToString();
		}
		if (mTimerTxt != null)
		{
			mTimerTxt.visible = visible;
			// timer is in whole seconds: 125 gives 125/60 = 2 and 125%60 = 5, shown as 02:05. The
			// 00 format sets only a minimum width, so 100 minutes or more prints in full.
			string timeString = string.Format("{0:00}:{1:00}", timer/60, (timer%60));
			mTimerTxt.text = timeString;
		}
	}
	/// <summary>
	/// Fills and shows the pre-game screen, and its Go label is always "GO!". star_cnt sets how
	/// many of the five Play Left pictures are on: 3 lights indices 0 to 2 and leaves 3 and 4 off,
	/// 5 or more lights all five, and 0 or less lights none. These pictures follow star_cnt even
	/// when visible is false.
	/// </summary>
	public void Show_Play(bool visible, int star_cnt, string head_text, string body_text, string right_text)
	{
		if (rootWidget!=null)
		{
			rootWidget.visible = visible;
		}
		if (mPlayUI != null)
		{
			mPlayUI.visible = visible;
		}
		if (mPlayUI_Left != null)
		{
			mPlayUI_Left = mPlayUI.FindWidget("Plays Left");
		}
		mPlayUI_Left.visible = visible;
		mPlayUI_SummaryPanel.visible = visible;
		mPlayUI_TextRightTxt.visible = visible;
		mPlayUI_TextRightTxt.text = right_text;
		for (int i=0; i<5; ++i)
		{
			mPlayUI_PlayerIndicators[i].visible = visible;
			mPlayUI_NoPlay[i].visible = visible;
			mPlayUI_PlayLeft[i].visible = false;
			if (i < star_cnt)
			{
				mPlayUI_PlayLeft[i].visible = true;
			}
		}
		mPlayUI_Header.visible = visible;
		mPlayUI_Header_PanelBack.visible = visible;
		mPlayUI_Header_TextCenterTxt.visible = visible;
		mPlayUI_Header_TextCenterTxt.text = head_text;
		mPlayUI_BodyTxt.visible = visible;
		mPlayUI_BodyTxt.text = body_text;
		mPlayUI_Go.visible = visible;
		mPlayUI_Go_Btn.visible = visible;
		mPlayUI_Go_Txt.visible = visible;
		mPlayUI_Go_Txt.text = "GO!";
	}
	/// <summary>
	/// Shows the summary screen and uses the same star_cnt rule as Show_Play. Each row's left text
	/// area receives the right_textN argument and its right text area receives left_textN. The
	/// button labels are fixed as "Play Again" and "Close". No widget here is null-checked, so the
	/// summary loads must have succeeded.
	/// </summary>
	public void Show_Summary(bool visible, int star_cnt, string summary_text, string left_text1, string right_text1, string left_text2, string right_text2, string left_text3, string right_text3, string right_text)
	{
		if (rootWidget!=null)
		{
			rootWidget.visible = visible;
		}
		mHeader.visible = visible;
		mSummaryBG.visible = visible;
		mSummaryTxt.visible = visible;
		mSummaryTxt.text = summary_text;

		mSummary.visible = visible;

		mSummary1.visible = visible;
		mSummaryPanel1.visible = visible;
		mTextLeftTxt1.visible = visible;
		mTextLeftTxt1.text = right_text1;
		mTextRightTxt1.visible = visible;
		mTextRightTxt1.text = left_text1;
		mSummary2.visible = visible;
		mSummaryPanel2.visible = visible;
		mTextLeftTxt2.visible = visible;
		mTextLeftTxt2.text = right_text2;
		mTextRightTxt2.visible = visible;
		mTextRightTxt2.text = left_text2;
		
		mSummary3.visible = visible;
		mSummaryPanel3.visible = visible;
		mTextLeftTxt3.visible = visible;
		mTextLeftTxt3.text = right_text3;
		mTextRightTxt3.visible = visible;
		mTextRightTxt3.text = left_text3;

		mPlayerLeft.visible = visible;
		mSummaryPanel.visible = visible;
		mTextRightTxt.visible = visible;
		mTextRightTxt.text = right_text;

		for (int i=0; i<5; ++i)
		{
			mPlayerIndicators[i].visible = visible;
			mNoPlay[i].visible = visible;
			mPlayLeft[i].visible = false;
			if (i < star_cnt)
			{
				mPlayLeft[i].visible = true;
			}
		}

		mPlayAgain.visible = visible;
		mPlayBtn.visible = visible;
		mPlayTxt.visible = visible;
		mPlayTxt.text = "Play Again";
		mCancel.visible = visible;
		mCancelBtn.visible = visible;
		mCancelTxt.visible = visible;
		mCancelTxt.text = "Close";
	}

	void SetChildrenVisible(UIWidget widget, bool state)
	{
		if (widget.children != null)
		{
			foreach(UIWidget t in widget.children)
			{
				SetChildrenVisible(t, state);

			}
		}
	}
	/// <summary>
	/// Summary stuff
	/// </summary>
	
	public void Show_NewSummery(bool visible, int star_cnt, string summary_text, string left_text1, string right_text1, string left_text2, string right_text2, string left_text3, string right_text3, string right_text)
	{
		// Switches the new summary widget as a whole; the coin step's timer in Show_Coin also
		// turns it on.
		mNewSummary.visible = visible;
	}

	/// <summary>
	/// Reloads the Body text from MiniGameManager's game info on each call, so the text is current
	/// before the panel appears. The panel's parent gets the same visibility, so hiding also hides
	/// the container.
	/// </summary>
	public void Show_BeforeStartGame(bool visible)
	{
		if (mNewStart != null)
		{
			var txtArea = mNewStart.FindWidget("Body") as UITextArea;
			if (txtArea != null)
			{
				txtArea.text = MiniGameManager.Instance.GetGameInfo();
			}

			mNewStart.parent.visible = visible;
			mNewStart.visible = visible;
		}
	}

	/// <summary>
	/// Second step of the end sequence. It reuses the USCarUITimer already on mMedalSummary, or
	/// adds one if there is none. It hides the text and icon for the medal index that Show_Medal
	/// turned on (0 bronze, 1 silver, 2 gold) and shows the coin total, for example 40 giving "40
	/// Coins!". When the timer fires, the medal panel is hidden and mNewSummary is shown.
	/// </summary>
	void Show_Coin()
	{
		USCarUITimer script = mMedalSummary.GetScript<USCarUITimer>();
		if(script == null)
		{
			script = mMedalSummary.AddScript<USCarUITimer>();
		}
			
		if (CarTimerGameController.Instance.medalEarned == 0)
		{
			bronzeText.visible = false;
			brozeIcon.visible = false;
		}
		else if(CarTimerGameController.Instance.medalEarned == 1)
		{
			silverText.visible = false;
			silverIcon.visible = false;
		}
		else if(CarTimerGameController.Instance.medalEarned == 2)
		{
			goldText.visible = false;
			goldIcon.visible = false;
		}

		coinIcon.visible = true;
		coinText.visible = true;
		coinText.text = CarTimerGameController.Instance.totalCoinsWithMedals + " Coins!";
		script.SetTimer(()=>{ mMedalSummary.visible = false; mNewSummary.visible = true;});
	}

	/// <summary>
	/// First step of the end sequence: it shows the earned medal's text and icon, hides the coin
	/// pair, and then schedules Show_Coin on a newly added timer. If medalEarned is above 2, no
	/// medal is shown, but the sequence still moves on to coins.
	/// </summary>
	void Show_Medal()
	{
		if(CarTimerGameController.Instance.medalEarned == 0)
		{
			bronzeText.visible = true;
			brozeIcon.visible = true;
		}
		else if(CarTimerGameController.Instance.medalEarned == 1)
		{
			silverText.visible = true;
			silverIcon.visible = true;
		}
		else if(CarTimerGameController.Instance.medalEarned == 2)
		{
			goldText.visible = true;
			goldIcon.visible = true;
		}
		coinText.visible = false;
		coinIcon.visible = false;
		USCarUITimer script = mMedalSummary.AddScript<USCarUITimer>();
		if(script != null)
		{
			script.SetTimer(()=>{Show_Coin();});
		}
	}


	/// <summary>
	/// Starts the end sequence, and does nothing when mMedalSummary is null. It shows that panel
	/// and its parent, then goes to the medal step when medalEarned is 0 or more, or straight to
	/// coins when it is negative. A negative value hides no medal in Show_Coin.
	/// </summary>
	public void Show_End(bool visible, int star_cnt, string summary_text, string left_text1, string right_text1, string left_text2, string right_text2, string left_text3, string right_text3, string right_text)
	{
		if(mMedalSummary != null)
		{
			mMedalSummary.visible = true;
			mMedalSummary.parent.visible = true;
			if (CarTimerGameController.Instance.medalEarned >= 0)
			{
				Show_Medal();
			}
			else
			{
				Show_Coin();
			}
		}
	}


	/// <summary>
	/// Medals
	/// </summary>
	public void Show_StartMedals(bool visible)
	{
		// Writes medals[0], [1] and [2] into the bronze, silver and gold labels, so medals must
		// hold at least three entries.
		if(mMedal != null)
		{
			brozeNum.text = CarTimerGameController.Instance.medals[0].ToString();
			silverNum.text = CarTimerGameController.Instance.medals[1].ToString();
			goldNum.text = CarTimerGameController.Instance.medals[2].ToString();
			mMedal.visible = visible;
		}
	}


	#region UIHandlers
	public override void OnUnload()
	{
		base.OnUnload();
	}
	#endregion

	#region BUTTON_CALLBACKS
	/// <summary>
	/// Its signature matches USEventListener.onMouseButton. It does not check key or isDown, so
	/// every call the listener makes triggers the callback.
	/// </summary>
	public void OnClick_Play(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
	{
		if(mPlayFunc != null)
		{
			mPlayFunc(null);
		}
	}

	public void OnClick_Cancel(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
	{
		if(mCancelFunc != null)
		{
			mCancelFunc(null);
		}
	}
	public void OnClick_Go(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
	{
		if(mGoFunc != null)
		{
			mGoFunc(null);
		}
	}
	#endregion

	/// <summary>
	/// Replaces all three callbacks at once; passing null for one disables that button's action.
	/// </summary>
	public void SetCallBack(OnClickButton play, OnClickButton cancel, OnClickButton go)
	{
		mPlayFunc = play;
		mCancelFunc = cancel;
		mGoFunc = go;
	}
}
