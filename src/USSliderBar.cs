/*
 * Drives a horizontal bar on a UISubPicture. Each frame it reads a player value for the configured
 * type (energy, experience or NPC relationship), turns it into a fraction clamped to 0..1, sets
 * the tooltip, and resizes the picture's width to that fraction of its width at init. For
 * experience, the level's minimum and maximum experience come asynchronously from the server
 * whenever the level changes, so the fraction uses the previous range until OnGetExperienceRange
 * has run.
 */
using System;
using UnityEngine;
public class USSliderBar : UIScript
{
    private enum SliderType
    {
        Energy,
        Experience,
        Relationship,
        /// <summary>
        /// Invalid is the type used when no valid Type is configured; such a bar computes a
        /// fraction of 0 and shows empty.
        /// </summary>
        Invalid
    }

    public USSliderBar()
		: base()
	{
	}
    /// <summary>
    /// Full width and height are measured in OnInit. The bar's width is scaled from this value, so
    /// the width at init counts as 100 percent.
    /// </summary>
    private float mOwnerWidth;
    private float mOwnerHeight;
    private float mMinValue;
    /// <summary>
    /// The range starts at 0 to 1 and is replaced once the server answers with the level's
    /// experience range.
    /// </summary>
    private float mMaxValue = 1f;
    private USSliderBar.SliderType mType = USSliderBar.SliderType.Invalid;
    /// <summary>
    /// -1 lies outside the clamped 0..1 range, so the first update always resizes the bar.
    /// </summary>
    private float mFactor = -1f;
    /// <summary>
    /// -1 means no level has been seen yet; this lets the first level fetch skip the new-missions
    /// check.
    /// </summary>
    private int mLevel = -1;
    private bool mResetData = true;
    private UISubPicture mOwner;
    string mBackground;
    UIWidget mBackgroundWidget;
    /// <summary>
    /// Static. While a task is running, the experience bar keeps its previous fraction unless this
    /// flag is set; the next experience update that sees the flag uses the live fraction and clears
    /// it.
    /// </summary>
    public static bool mXPBarTrigger = false;


    public override void OnInit()
    {
        if (owner is UISubPicture)
        {
            mOwner = owner as UISubPicture;
            mOwnerWidth = mOwner.region.right.mAbsolute - mOwner.region.left.mAbsolute;
            mOwnerHeight = mOwner.region.bottom.mAbsolute - mOwner.region.top.mAbsolute;
        }
        else
        {
            Debug.LogError("Script UISliderBar must be attached to UISubPicture widget");
            DestroySelf();
        }

        if (mBackground != null)
            mBackgroundWidget = UIManager.Instance.root.FindWidget(mBackground);
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        float val = 0;
        float factor = 0;
        switch (mType)
        {
            case SliderType.Energy:
                val = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.ENERGY);
                try
                {
                    mOwner.tooltip = string.Format(Localization.Instance.Get("LOC_ENERGY_CAPTION"), val, GameConfig.Instance.maxEnergy);
                }
                catch
                {
                    Debugger.LogError("Inavlid format string for energy tool-tip");
                }
                factor = val / GameConfig.Instance.maxEnergy;
                break;

            case SliderType.Experience:
                // The level is raised to at least 1, so the request never asks for level 0 or
                // below.
                int level = System.Math.Max(PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL), 1);
                if (level != mLevel)
                {
                    // With no session the level is not recorded, so the same change is detected
                    // and retried on the next frame.
                    if (ClientManager.Instance.session == null) return;
                    // Asks the server for the new level's experience range. The answer arrives
                    // later in OnGetExperienceRange, so until then the old mMinValue and mMaxValue
                    // stay in use.
                    ClientManager.Instance.session.SendMessage(ServiceClass.UserServer,
                                                               213,
                                                               new GSFGetRequiredExperienceSvc.GSFRequest((short)level),
                                                               new GSFSession.CallResponseHandler(OnGetExperienceRange),
                                                               new GSFSession.CallErrorHandler(ErrorHandler));
                    // Skipped when the first level is seen, so starting up does not count as a
                    // level change.
                    if (mLevel != -1)
                        MissionController.Instance.CheckForNewMissions();

                    mLevel = level;
                    if (mResetData)
                    {
                        ShopManager.Instance.ResetCachedItems();
                    }
                    // The frame that detects a level change returns early, leaving the bar and
                    // tooltip as they were.
                    return;
                }

                val = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.EXPERIENCE);
                try
                {
                    // The tooltip caps the shown experience at the maximum, so it never reads
                    // above the level's upper bound.
                    mOwner.tooltip = string.Format(Localization.Instance.Get("LOC_EXPERIENCE_CAPTION"), val >= mMaxValue ? mMaxValue : val, mMaxValue);
                }
                catch
                {
                    Debugger.LogError("Inavlid format string for experience tool-tip");
                }
                // For example, min 100, max 300 and experience 200 give (200-100)/(300-100) = 0.5,
                // a half-full bar.
                factor = (val - mMinValue) / (mMaxValue - mMinValue);

                // With no current task, the live fraction is used. During a task, the previous
                // mFactor is reused so the bar stays frozen until mXPBarTrigger lets one update
                // through.
                if (TaskController.Instance.currentTask == null ||
                        (TaskController.Instance.currentTask != null && mXPBarTrigger))
                    mXPBarTrigger = false;
                else
                    factor = mFactor;

                break;

            case SliderType.Relationship:
                // The home shop's current NPC is preferred, with the store's NPC as the fallback;
                // if neither has a relationship entry, the fraction stays 0.
                GSFOID npcId = HomeShopManager.Instance.currentNPC;
                if(npcId == null)
                {
                    npcId = USNPCStoreManager.Instance.currentNPC;
                }
                if (npcId != null && NPCManager.Instance.listRelationships.ContainsKey(npcId))
                {
                    NPCManager.NPCRelationship npcRel = NPCManager.Instance.listRelationships[npcId];
                    val = npcRel.points;
                    float min = npcRel.min;
                    float max = npcRel.max;

                    try
                    {
                        mOwner.tooltip = string.Format(Localization.Instance.Get("LOC_Relationship_Caption"), val >= max ? max : val, max);
                    }
                    catch
                    {
                        Debugger.LogError("Inavlid format string for relationship tool-tip");
                    }
                    factor = (val - min) / (max - min);
                }

                break;
        }

        if (mBackgroundWidget != null)
            mBackgroundWidget.tooltip = owner.tooltip;

        // Clamping keeps the bar within its original width; for example, experience past the
        // maximum gives a fraction above 1, which becomes 1.
        factor = Mathf.Clamp(factor, 0, 1);

        // The region is rewritten only when the fraction changes. The check on mOwner covers
        // scripts whose owner was not a UISubPicture.
        if (factor != mFactor && mOwner != null)
        {
            // Left, top and height are kept and only the width scales, so the bar shrinks toward
            // its left edge.
            mOwner.region.SetRect(mOwner.region.left.mAbsolute,
                                    mOwner.region.top.mAbsolute,
                                    factor * mOwnerWidth,
                                    mOwnerHeight);
            mOwner.region.SetDirty();
            mFactor = factor;
        }

    }

    private void OnGetExperienceRange(
                                      GSFSession session,
                                      GSFResponseMessage message,
                                      GSFRequestMessage request,
                                      params object[] viewContext)
    {
        GSFGetRequiredExperienceSvc.GSFResponse response = message.Body as GSFGetRequiredExperienceSvc.GSFResponse;
        // This overwrites the range used by every later experience update until the next level
        // change.
        mMinValue = response.minExperience;
        mMaxValue = response.maxExperience;
    }

    private void ErrorHandler(
                              GSFSession session,
                              GSFErrorMessage error,
                              GSFRequestMessage request,
                              params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Type"))
        {
            // Enum.Parse is case-sensitive and throws on unknown names; the catch logs the error
            // and leaves mType unchanged.
            try { mType = (SliderType)Enum.Parse(typeof(SliderType), node.AsString()); }
            catch { Debug.LogError("Invalid type " + node.AsString() + " specified for UISliderBar"); }
        }
        else if (node.TagIs("Background"))
        {
            mBackground = node.AsString();
        }
        else if (node.TagIs("ResetData"))
        {
            mResetData = node.AsBool();
        }
    }
}
