/*
 * Fills the journal's NPC card with the NPC's name, description, skill, relationship level, points
 * to the next level, a progress bar and a snapshot, and sets up its visit button. SetNpcInfo is
 * the entry point and runs the setters in turn; JournalCardsManager.ShowNpcCard calls it after
 * making the card current. The progress bar uses an orange fill when the level has a point range
 * and a full rainbow fill when it does not. The NPC shown is also stored in USTeleport.npc.
 */
using System;
using UnityEngine;


internal class JournalNPCCard : JournalCard
{
    private class Layout
    {
        public const string VisitNpc = "Green";
        public const string NpcStore = "Visit Store";
        public const string SendGift = "Send Gift";

        public const string Description = "NPC Details";

        public const string RelationshipStatus = "Status";
        public const string ToNextLevelPoints = "NextLevelNo";

        public const string NpcImage = "NPC Avatar";
        public const string SkillName = "Skill Name";
    }

    private UIPicture mNPCImage;

    /// <summary>
    /// Without an NPC Card root, no buttons are set up.
    /// </summary>
    public JournalNPCCard(UIWidget pJournalCardsRoot) : base(pJournalCardsRoot, "NPC Card")
    {
        if (mRootWidget == null)
            return;

        InitHeaderButtons();
    }

    private void InitHeaderButtons()
    {
        UIButton visitNpcBtn = mRootWidget.FindWidget(Layout.VisitNpc, true) as UIButton;
        if (visitNpcBtn != null)
        {
            // Clicks are handled by the USJournalVisitNPC script added here rather than by a
            // method of this class.
            visitNpcBtn.AddScript<USJournalVisitNPC>();
        }

        UIButton sendGiftBtn = mRootWidget.FindWidget(Layout.SendGift, true) as UIButton;
        UIButton visitStoreBtn = mRootWidget.FindWidget(Layout.NpcStore, true) as UIButton;

        // The gift and store buttons are always hidden on this card.
        if (sendGiftBtn != null)
        {
            sendGiftBtn.visible = false;
        }

        if (visitStoreBtn != null)
        {
            visitStoreBtn.visible = false;
        }
    }

    private void SetSnapshot(GSFNPC pNPC)
    {
        if (mRootWidget.parent == null)
            return;

        // The NPC picture is found in the parent of the card root, beside the card.
        UIPicture widget = mRootWidget.parent.FindWidget(Layout.NpcImage) as UIPicture;

        if (widget != null)
        {
            widget.eventHandling = (uint)UIPicture.EventHandling.All;
            widget.visible = true;

            // JournalFriendsServices loads the NPC's image into the widget.
            JournalFriendsServices.Instance.GetNpcSnapshot(pNPC, widget);
        }
    }

    private void SetNameAndDescription(JournalFriendsDO.Friend pNpc)
    {
        string name = UnicodeText.TitleShortener(pNpc.name, 25);
        SetHeader(name, string.Empty);

        UITextArea npcDescr = mRootWidget.FindWidget(Layout.Description, true) as UITextArea;
        if (npcDescr != null)
        {
            npcDescr.text = pNpc.description;
        }

        UIBitmapFont skillName = mRootWidget.FindWidget(Layout.SkillName, true) as UIBitmapFont;
        if (skillName != null)
        {
            skillName.SetChars(pNpc.skill);
        }

        //set greeen button state if zone has not been unlocked yet
        UIButton visitNpcBtn = mRootWidget.FindWidget(Layout.VisitNpc) as UIButton;
        if (visitNpcBtn != null)
        {
            // The flag turns false only when the NPC's zoneId matches a zone in
            // ZoneManager.Instance.zones. The button is enabled only in that case, and only while
            // the journal allows visits.
            bool haveZone = true;
            foreach (GSFZone zone in ZoneManager.Instance.zones)
            {
                if (zone.oid == pNpc.gsfNpc.zoneId)
                {
                    haveZone = false;
                    break;
                }
            }

            if (haveZone || !JournalManager.Instance.allowVisits)
            {
                visitNpcBtn.SetState(UIButton.State.Enabled, false);
            }
            else
            {
                visitNpcBtn.SetState(UIButton.State.Enabled, true);
            }
        }
    }

    public void SetNpcInfo(JournalFriendsDO.Friend pNpcData)
    {
        if (pNpcData == null ||
            !pNpcData.isNPC)
            return;

        SetNameAndDescription(pNpcData);

        // Points left until the next level; zero or less displays MAX. For example, max 100 and
        // pts 70 gives 30.
        int nextPts = pNpcData.relationshipMaxPts - pNpcData.relationshipPts;
        SetRelationshipLevel(pNpcData.relationshipLevel, nextPts);
        SetProgressBar(pNpcData.relationshipLevel, pNpcData.relationshipPts, pNpcData.relationshipMinPts, pNpcData.relationshipMaxPts);
        SetSnapshot(pNpcData.gsfNpc);

        if (pNpcData.gsfNpc != null)
            USTeleport.npc = pNpcData.gsfNpc;
    }

    private void SetRelationshipLevel(int pLevel, int pNextPts)
    {
        if (mRootWidget == null)
            return;

        UITextArea status = mRootWidget.FindWidget(Layout.RelationshipStatus, true) as UITextArea;
        if (status != null)
        {
            // The level selects a localization key; level 3 uses the key ending in _Level_3.
            string levelString = "LOC_NPCRelationship_Level_" + pLevel;
            string localString = Localization.Instance.Get(levelString);

            // If Get returns the key itself, the status is cleared rather than showing the raw
            // key.
            if (levelString != localString)
            {
                status.text = localString;
            }
            else
            {
                status.text = string.Empty;
            }
        }

        UITextArea toNextLevelPoints = mRootWidget.FindWidget(Layout.ToNextLevelPoints, true) as UITextArea;
        if (toNextLevelPoints != null)
        {
            if (pNextPts <= 0)
            {
                toNextLevelPoints.text = "MAX";
            }
            else
            {
                toNextLevelPoints.text = pNextPts.ToString();
            }
        }
    }

    protected override void SetProgressBar(int pLevel, int pPts, int pMin, int pMax)
    {
        if (mRootWidget == null)
            return;

        UISubPicture bg = mRootWidget.FindWidget("RP Meter Back") as UISubPicture;
        if (bg == null)
        {
            Debugger.LogError("'RP Meter Back' not found");
            return;
        }

        UISubPicture barFillOrange = mRootWidget.FindWidget("Orange") as UISubPicture;
        if (barFillOrange == null)
        {
            Debugger.LogError("BarFillOrange not found");
            return;
        }

        UISubPicture barFillRainbow = mRootWidget.FindWidget("Progress Fill") as UISubPicture;
        if (barFillRainbow == null)
        {
            Debugger.LogError("BarFillRainbow not found");
            return;
        }

        // resize all progress bars to respect the background

        barFillOrange.relativeRect = new Rect(
            barFillOrange.relativeRect.x,
            barFillOrange.relativeRect.y,
            barFillOrange.relativeRect.width + (bg.relativeRect.xMax - barFillOrange.relativeRect.xMax - 12),
            barFillOrange.relativeRect.height);

        barFillRainbow.relativeRect = new Rect(
            barFillRainbow.relativeRect.x,
            barFillRainbow.relativeRect.y,
            barFillRainbow.relativeRect.width + (bg.relativeRect.xMax - barFillRainbow.relativeRect.xMax - 12),
            barFillRainbow.relativeRect.height);

        // show the progress bar depending on max

        UISubPicture barFill = null;
        // A non-empty point range shows the orange fill; otherwise the rainbow fill is shown.
        if (pMax > pMin)
        {
            barFill     = barFillOrange;
            barFillOrange.visible = true;
            barFillRainbow.visible = false;
        } else
        {
            barFill     = barFillRainbow;
            barFillOrange.visible = false;
            barFillRainbow.visible = true;
        }

        if (barFill != null)
        {
            // The fraction of the range covered: pts 30 in a range of 0 to 60 gives 0.5, and an
            // empty range gives 1.
            float progress = (pMax - pMin == 0) ? 1f : (pPts - pMin) / (float)(pMax - pMin);

            float barWidth = barFill.region.right.mAbsolute - barFill.region.left.mAbsolute;

            // Moves only the right edge, setting its absolute offset to the left edge plus that
            // fraction of the fill's current width.
            barFill.region.SetRight(barFill.region.right.mRelative, barFill.region.left.mAbsolute + (progress * barWidth));
        }

        UITextArea level = mRootWidget.FindWidget("Progress Level", true) as UITextArea;
        if (level != null)
        {
            level.text = pLevel.ToString();
        }
    } 
}
