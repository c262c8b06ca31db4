/*
 * Checks the number typed into an owning UIEditableArea against a currency balance read from
 * player stats, colouring the text black when valid and red otherwise. OnSerializeFrom sets the
 * balance, a delay, the int event to raise and an optional bool event that forces it. OnUpdate
 * raises the event with the coded amount once a change has waited out the delay.
 */
using System;
using UnityEngine;

public class USValidateCurrency : UIScript
{
	/// <summary>
	/// Read once at serialization; stays 0 without a Currency tag, so any positive amount then
	/// counts as too high.
	/// </summary>
	private int mCurrencyAmount;
	private int mAmount;
	private int mPrevAmount;
	private float mDelay;
	/// <summary>
	/// Time of the last unreported change; 0 means nothing is pending.
	/// </summary>
	private float mChangeTime;

	private UIEditableArea mOwner;

	private string mEvent = string.Empty;
	private string mUpdateEvent = string.Empty;

	private string mText = string.Empty;

	public override void OnInit()
	{
		if (owner is UIEditableArea)
		{
			mOwner = (UIEditableArea)owner;
			mText = mOwner.text;
		}
		else
		{
			Debugger.LogError("USValidateCurrency owner must be UIEditableArea");
			DestroySelf();
		}
	}

	public override void OnDestroy()
	{
		if (!string.IsNullOrEmpty(mUpdateEvent))
			NotificationService<bool>.RemoveListener(mUpdateEvent, NotifyCurrencyAmount);
	}

	/// <summary>
	/// mAmount ends up as one of these: the valid amount, its negated value when above the balance
	/// (e.g. 500 with balance 300 gives -500), MinValue when the text is not a number or is
	/// negative, or 0 when the text is empty.
	/// </summary>
	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mOwner.text != mText)
		{
			mPrevAmount = mAmount;
			mAmount = 0;
			mText = mOwner.text;
			if (int.TryParse(mText, out mAmount))
			{
				if (mAmount >= 0 && mAmount <= mCurrencyAmount)
				{
					mOwner.textColor = Color.black;
				}
				else
				{
					mOwner.textColor = Color.red;
					mAmount = mAmount > 0 ? -mAmount : Int32.MinValue;
				}
			}
			else if (!string.IsNullOrEmpty(mText))
			{
				mAmount = Int32.MinValue;
			}

			if (mAmount != mPrevAmount)
			{
				mChangeTime = Time.time;
				// Crossing between valid and invalid backdates the change by the delay so it is
				// reported on the next frame. Example: delay 1.0, text turns invalid at time 10:
				// mChangeTime becomes 9 and the event fires once Time.time passes 10.
				if ((mAmount < 0 && mPrevAmount >= 0) || (mAmount >= 0 && mPrevAmount < 0))
				{
					mChangeTime -= mDelay;
				}
			}
		}
		if (!string.IsNullOrEmpty(mEvent) && mChangeTime > 0 && Time.time > mChangeTime + mDelay)
		{
			NotificationService<int>.Notify(mEvent, mAmount);
			mChangeTime = 0;
		}
	}

	/// <summary>
	/// Runs on the Update event; sends the current amount at once and cancels any pending delayed
	/// send.
	/// </summary>
	private void NotifyCurrencyAmount(bool param)
	{
		if (!string.IsNullOrEmpty(mEvent))
		{
			NotificationService<int>.Notify(mEvent, mAmount);
			mChangeTime = 0;
		}
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Currency"))
		{
			string stateStr = node.AsString();
			// Parsing ignores case; a name matching no GSFValue throws.
			GSFPlayerStatsType.GSFValue state = (GSFPlayerStatsType.GSFValue)Enum.Parse(typeof(GSFPlayerStatsType.GSFValue), stateStr, true);

			mCurrencyAmount = PlayerStatsUpdater.Instance.GetPlayerStatValue(state);
		}
		else if (node.TagIs("Delay"))
		{
			mDelay = node.AsFloat();
		}
		else if (node.TagIs("Event"))
		{
			mEvent = node.AsString();
		}
		else if (node.TagIs("Update"))
		{
			mUpdateEvent = node.AsString();
			if (!string.IsNullOrEmpty(mUpdateEvent))
				NotificationService<bool>.AddListener(mUpdateEvent, NotifyCurrencyAmount);
		}
	}
}
