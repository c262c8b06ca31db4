/*
 * Base for journal cards that each wrap one named widget found under a shared cards root. The
 * constructor finds the widget, wires its close button, measures its progress bar and hides the
 * card. SetHeader fills the name and tag texts and rewrites the visit tooltip. Derived classes
 * supply SetProgressBar.
 */
using System;
using UnityEngine;

internal abstract class JournalCard
{
	/// <summary>
	/// Widget names looked up under a card's root. InitCommon and SetHeader repeat some of these
	/// strings as literals, so a rename must change both places.
	/// </summary>
	public static class Layout
	{
		public const string Close = "Red";

		public const string Visit = "Green";

		public const string Header = "Friend Name Header Text";

		public const string Tag = "Friend Tag Header Text";

		public const string ProgressBar = "Progress Bar";

		public const string Level = "Progress Level";

		public const string BarFill = "Progress Fill";

		public const string BarFillRainbow = "Progress Fill";

		public const string BarFillOrange = "Orange";

		public const string RPMeterBackName = "RP Meter Back";

		public const int HeaderMaxLength = 25;
	}

	protected UIWidget mRootWidget;

	/// <summary>
	/// Static, so all cards share it; every constructor given a non-null root overwrites it.
	/// </summary>
	protected static UIWidget mJournalCardsRootWidget;

	protected bool mVisible;

	protected string mWidgetName;

	protected float mPreviousWidth;

	/// <summary>
	/// Default bar width. It is kept only when no "Progress Fill" sub-picture is found or that
	/// widget reports a width of zero or less.
	/// </summary>
	protected float mProgressBarWidth = 114f;

	public virtual bool visible
	{
		get
		{
			return this.mVisible;
		}
		set
		{
			// The flag is stored even when no widget was found, so the getter still reports what
			// was last set.
			this.mVisible = value;
			if (this.mRootWidget != null)
			{
				this.mRootWidget.visible = value;
				this.mRootWidget.BringToFront();
			}
		}
	}

	protected JournalCard(UIWidget pJournalCardsRoot, string pWidgetName)
	{
		this.mWidgetName = pWidgetName;
		// With a null root or no widget of this name, mRootWidget stays null and InitCommon and
		// SetHeader return at once.
		if (pJournalCardsRoot == null)
		{
			return;
		}
		JournalCard.mJournalCardsRootWidget = pJournalCardsRoot;
		this.mRootWidget = JournalCard.mJournalCardsRootWidget.FindWidget(this.mWidgetName);
		if (this.mRootWidget == null)
		{
			return;
		}
		this.InitCommon();
		// Runs after InitCommon; hiding through the setter also brings the widget to the front.
		this.visible = false;
	}

	protected void InitCommon()
	{
		if (this.mRootWidget == null)
		{
			return;
		}
		global::UIButton closeButton = this.mRootWidget.FindWidget("Red", true) as global::UIButton;
		if (closeButton != null)
		{
			closeButton.AddScript<USJournalShortcut>().shortcut = USJournalShortcut.Shortcut.CloseCard;
		}
		UISubPicture barFill = this.mRootWidget.FindWidget("Progress Fill", true) as UISubPicture;
		if (barFill != null && barFill.region.calculatedWidth > 0f)
		{
			this.mProgressBarWidth = barFill.region.calculatedWidth;
		}
	}

	protected void SetHeader(string pHeader, string pTag)
	{
		if (this.mRootWidget == null)
		{
			return;
		}
		UITextArea headerText = this.mRootWidget.FindWidget("Friend Name Header Text", true) as UITextArea;
		UITextArea tagText = this.mRootWidget.FindWidget("Friend Tag Header Text", true) as UITextArea;
		if (headerText != null)
		{
			headerText.text = pHeader;
		}
		if (tagText != null)
		{
			tagText.text = pTag;
		}
		global::UIButton visitButton = this.mRootWidget.FindWidget("Green", true) as global::UIButton;
		if (visitButton != null)
		{
			// Keeps the tooltip's first word and appends the header: "Visit X" with header "Y"
			// becomes "Visit Y".
			int spaceIndex = visitButton.tooltip.IndexOf(' ');
			string text = visitButton.tooltip.Substring(0, spaceIndex);
			text = text + " " + pHeader;
			visitButton.tooltip = text;
		}
	}

	protected virtual void SetProgressBar(int pLevel, int pPts, int pMin, int pMax)
	{
		// The base version only logs an error and changes nothing.
		Debug.LogError("Please override this method in derived class");
	}
}
