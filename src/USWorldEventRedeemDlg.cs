/*
 * Runs the prize redeem dialog: a grid of prize pictures, descriptions and lit, unlit and win
 * overlays, plus one redeem button per prize tier. Each button is enabled once the player's
 * collected count reaches that tier's cost. OnPostInit finds the widgets by name, takes the active
 * world event from the controller, and registers for contribution and award callbacks. Pressing a
 * button disables all buttons and sends a negative contribution. An award matching a cached asset
 * starts a shuffle that moves a lit highlight across that tier's three cells with growing delays,
 * then shows the win overlay and re-enables the buttons.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Image/Description(s) stocked in quest's sheet, the reward prize for each of them is special
*/
public class USWorldEventRedeemDlg : UIScript
{
    public const int cPrizeTypes = 3;
    public const int cSelectionPerPrizeType = 3;
    private const float cInitialWaitingFactor = 0.02f;
    private const float cFinalWaitingFactor = 0.3f;
    /// <summary>
    /// Cost per tier: 120 collected enables tiers 0 and 1 (45 and 100) but not tier 2 (200).
    /// </summary>
    public static int[] cContributions = { 45, 100, 200 };

    private UITextArea collectedTxtArea;
    /// <summary>
    /// Seconds between shuffle steps; it grows by cInitialWaitingFactor each step until it reaches
    /// cFinalWaitingFactor.
    /// </summary>
    private float waitingFactor = cInitialWaitingFactor;
    private float lastTime;
    private int awardedIndex;
    private bool shuffling;
    /// <summary>
    /// Offset added to awardedIndex to pick the cell lit during the shuffle.
    /// </summary>
    private int increment;
    private WorldEvent mEvent;
    private WorldEventController controller;
    private GSFOID collectedItemId;
    private UIPicture[,] pictureArray;
    private UITextArea[,] textArray;
    private UISubPicture[,] litArray;
    private UISubPicture[,] nonLitArray;
    private UISubPicture[,] winArray;
    private List<UIButton> redeemButtons;
    /// <summary>
    /// While true, UpdateRedeemButtons leaves the buttons untouched, so contribution updates during
    /// a redemption cannot re-enable them; HighlightTheAward clears it.
    /// </summary>
    private bool redeemButtonsDisabled;

    public override void OnPostInit(UIWidget widget)
    {
        base.OnPostInit(widget);

        pictureArray = new UIPicture[cPrizeTypes, cSelectionPerPrizeType];
        textArray = new UITextArea[cPrizeTypes, cSelectionPerPrizeType];
        litArray = new UISubPicture[cPrizeTypes, cSelectionPerPrizeType];
        nonLitArray = new UISubPicture[cPrizeTypes, cSelectionPerPrizeType];
        winArray = new UISubPicture[cPrizeTypes, cSelectionPerPrizeType];

        for (int y = 0; y < cPrizeTypes; y++)
        {
            for (int x = 0; x < cSelectionPerPrizeType; x++)
            {
                // Array [y,x] holds the widget named with x+1 first and then y+1, so [2,1] is
                // PrizeIcon2-3.
                pictureArray[y, x] = (UIPicture)widget.FindWidget(string.Format("PrizeIcon{0}-{1}", x + 1, y + 1));
                textArray[y, x] = (UITextArea)widget.FindWidget(string.Format("PrizeDesc{0}-{1}", x + 1, y + 1));
                litArray[y, x] = (UISubPicture)widget.FindWidget(string.Format("Prize{0}-{1}_lit", x + 1, y + 1));
                nonLitArray[y, x] = (UISubPicture)widget.FindWidget(string.Format("Prize{0}-{1}", x + 1, y + 1));
                winArray[y, x] = (UISubPicture)widget.FindWidget(string.Format("Prize{0}-{1}_win", x + 1, y + 1));

                // Every cell starts on its unlit overlay.
                litArray[y, x].visible = false;
                nonLitArray[y, x].visible = true;
                winArray[y, x].visible = false;
            }
        }

        redeemButtons = new List<UIButton>();
        for (int n = 0; n < cPrizeTypes; n++)
        {
            redeemButtons.Add((UIButton)widget.FindWidget("RedeemBtn" + (n + 1)));
            redeemButtons[n].ButtonReleased += new UIButton.ButtonReleasedEventHandler(redeem_ButtonReleased);
        }
        collectedTxtArea = (UITextArea)widget.FindWidget("EggsCollected");

        controller = (WorldEventController)QuestManager.Instance.GetController(QuestType.WorldEvent);
        mEvent = (WorldEvent)controller.GetActiveQuest();

        controller.RegisterForContributions(new BaseQuestController.ContributionHandler(ContributionUpdated));
        controller.RegisterForAwards(new WorldEventController.ProcessAwardHandler(AwardOffered));

        // Must come after collectedTxtArea and mEvent are set, because UpdateButtonStates reads
        // both.
        UpdateButtonStates();
        UpdateGraphicElements();
    }

    private void UpdateGraphicElements()
    {
        // Array [i%3, i/3] shows cachedAssets[i]. For example, asset 5 goes to [2,1], the widget
        // PrizeIcon2-3, so each group of three assets shares a second index.
        for (int y = 0; y < cPrizeTypes; y++)
        {
            for (int x = 0; x < cSelectionPerPrizeType; x++)
            {
                /**
                 * Graphical resources should be already loaded
                 * */
                pictureArray[y, x].texture = mEvent.cachedAssets[y + (x * cSelectionPerPrizeType)].image;
                textArray[y, x].text = mEvent.cachedAssets[y + (x * cSelectionPerPrizeType)].text;
            }
        }
    }
    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);

        if (shuffling)
        {
            Shuffle();
        }
    }

    private void AwardOffered(Notification award)
    {
        // FindIndex returns -1 when no cached asset has the awarded object id, and then no shuffle
        // starts.
        int index = mEvent.cachedAssets.FindIndex(
            delegate(RulePropertyParser.RuledAsset item)
            {
                return ItemMatch(item, award.objectId2);
            });

        if (index >= 0)
        {
            StartShuffle(index);
        }
    }

    private void StartShuffle(int index)
    {
        // Resets the step timer, delay and offset so every shuffle starts the same way.
        awardedIndex = index;
        shuffling = true;
        waitingFactor = cInitialWaitingFactor;
        lastTime = Time.time;
        increment = 0;
    }

    private void HighlightTheAward()
    {
        redeemButtonsDisabled = false;
        UpdateButtonStates();

        if (awardedIndex >= 0)
        {
            SoundManager.Instance.Play("SFX_egg_prize_win", SoundManager.VolumeSource.Sounds);

            // Uses the same [i%3, i/3] mapping as the assets: index 4 marks cell [1,1].
            int x = awardedIndex % cSelectionPerPrizeType;
            int y = awardedIndex / cSelectionPerPrizeType;

            litArray[x, y].visible = false;
            nonLitArray[x, y].visible = false;
            winArray[x, y].visible = true;
        }
    }

    private bool ItemMatch(RulePropertyParser.RuledAsset item, GSFOID itemId)
    {
        return item.oid == itemId;
    }

    private void ContributionUpdated(GSFOID itemId, int quantity)
    {
        UpdateButtonStates();
    }

    private void UpdateButtonStates()
    {
        int collectedAmount = 0;

        // Only the first collected-item entry is read; it supplies both the item id used for
        // redemption and the count that is shown.
        if (mEvent.participants[ClientManager.Instance.player.oid].collectedItems != null && mEvent.participants[ClientManager.Instance.player.oid].collectedItems.Count > 0)
        {
            collectedItemId = mEvent.participants[ClientManager.Instance.player.oid].collectedItems[0].templateId;
            collectedAmount = mEvent.participants[ClientManager.Instance.player.oid].collectedItems[0].quantity;
        }

        collectedTxtArea.text = collectedAmount.ToString();
        UpdateRedeemButtons(collectedAmount);
    }

    private void UpdateRedeemButtons(int collectedAmount)
    {
        if (redeemButtonsDisabled)
        {
            return;
        }
        for (int n = 0; n < cPrizeTypes; n++)
        {
            // Each tier's button is enabled only when the count meets that tier's cost.
            redeemButtons[n].SetState(UIButton.State.Enabled, collectedAmount >= cContributions[n]);
        }
    }

    void redeem_ButtonReleased(UIButton button)
    {
        DisableRedeemButtons();
        // The position of the pressed button selects the tier whose cost is sent as a negative
        // quantity, with the item id passed as a long converted to a string.
        int index = redeemButtons.FindIndex(delegate(UIButton item) { return item == button; });

        /** We are subtracting the contribution */
        controller.CollectQuestItem(mEvent, collectedItemId.ToLong().ToString(), -cContributions[index]);
    }

    private void DisableRedeemButtons()
    {
        redeemButtonsDisabled = true;
        for (int n = 0; n < cPrizeTypes; n++)
        {
            redeemButtons[n].SetState(UIButton.State.Enabled, false);

            for (int u = 0; u < cSelectionPerPrizeType; u++)
            {
                // Index [u,n] runs over the three cells of tier n, the group the shuffle moves
                // through for that tier's awards.
                litArray[u, n].visible = false;
                nonLitArray[u,n].visible = true;
                winArray[ u,n].visible = false;
            }
        }
    }

    private void Shuffle()
    {
        // Throttles steps to one per waitingFactor seconds.
        if (Time.time < lastTime + waitingFactor)
        {
            return;
        }
        lastTime = Time.time;
        // Switches off the current cell and advances. With awardedIndex 4 the first index runs 1,
        // 2, 0, 1 and so on, while the second stays at 1.
        int x = (awardedIndex + increment++) % cSelectionPerPrizeType;
        int y = awardedIndex / cSelectionPerPrizeType;
        litArray[x, y].visible = false;
        nonLitArray[x, y].visible = true;

        // Each step lengthens the next delay by 0.02 s; once the delay reaches 0.3 s, no new cell
        // is lit and the win overlay is shown instead.
        if (waitingFactor < cFinalWaitingFactor)
        {
            waitingFactor += cInitialWaitingFactor;
            x = (awardedIndex + increment) % cSelectionPerPrizeType;
            litArray[x, y].visible = true;
            nonLitArray[x, y].visible = false;

            SoundManager.Instance.Play("SFX_egg_redeem", SoundManager.VolumeSource.Sounds);
        }
        else
        {
            shuffling = false;
            HighlightTheAward();
        }
    }

    public override void OnDestroy()
    {
        // Fresh delegate instances are used here; C# delegate equality compares target and method,
        // so they are equal to the ones registered.
        controller.UnRegisterForContributions(new BaseQuestController.ContributionHandler(ContributionUpdated));
        controller.UnRegisterForAwards(new WorldEventController.ProcessAwardHandler(AwardOffered));
        base.OnDestroy();
    }
}
