/*
 * Keeps the HUD's decorate and builder buttons enabled only while editing is allowed. In the yard,
 * Update casts a ray down past the player and enables both buttons only while it hits a
 * yardMovable object. Otherwise it disables them and swaps the decorate tooltip for a localized
 * disabled text. The editingIsActive flag has the last word, and ToggleTooltip stashes the
 * original tooltip so it can be put back on re-enable.
 */
using UnityEngine;

public class BuilderUpdateUI
{
    private UIWidget homeEditWidget;
    /// <summary>
    /// Decorate tooltip saved while the disabled text is shown; null when nothing is stashed.
    /// </summary>
    private string enabledTooltip;
    private string locDisabledTooltip = "LOC_Decorate_Mode_Disabled";

    public BuilderUpdateUI()
    {
    }

    public virtual void Update()
    {
        // Returns early, leaving button states unchanged, when the player, the HUD or its decorate
        // button is missing.
        if ( PlayerController.Instance == null || USHUDInterface.Instance == null || USHUDInterface.Instance.DecorateButton == null) 
        {
            return;
        }

        bool disableDecorationMode = false;

        if (BuilderOptions.Instance.isInYard)
        {
            // The ray starts 5 units above the player and ends 15 units below it; the first
            // yardMovable hit in RaycastAll order counts.
            RaycastHit[] raycastHits = Physics.RaycastAll(PlayerController.Instance.gameObject.transform.position + Vector3.up * 5f, Vector3.down, 20f); 
            RaycastHit raycastHit = new RaycastHit();

            bool objectWasHit = false;
            foreach (RaycastHit hit in raycastHits)
            {
                if ((hit.collider.gameObject.GetComponent<ObjectIdentifier>() != null) && (hit.collider.gameObject.GetComponent<ObjectIdentifier>().objectType == ObjectIdentifier.ObjectType.yardMovable))
                {
                    raycastHit = hit;
                    objectWasHit = true;
                    break;
                }
            }

            if (objectWasHit && (raycastHit.collider.gameObject.GetComponent<ObjectIdentifier>() != null) && (raycastHit.collider.gameObject.GetComponent<ObjectIdentifier>().objectType == ObjectIdentifier.ObjectType.yardMovable))
            {
                if( !USHUDInterface.Instance.DecorateButton.GetState(UIButton.State.Enabled))
                {
                    ToggleTooltip(true);
                    USHUDInterface.Instance.DecorateButton.SetState(UIButton.State.Enabled, true);
                }
                if( !USHUDInterface.Instance.BuilderButton.GetState(UIButton.State.Enabled))
                {
                    USHUDInterface.Instance.BuilderButton.SetState(UIButton.State.Enabled, true);
                }
            }
            else if (!objectWasHit || (raycastHit.collider.gameObject.GetComponent<ObjectIdentifier>() == null) || (raycastHit.collider.gameObject.GetComponent<ObjectIdentifier>().objectType != ObjectIdentifier.ObjectType.yardMovable))
            {
                // only force disable the decoration mode if we are not already inside
                disableDecorationMode = true;
                // The tooltip is swapped only when the button goes from enabled to disabled, so
                // the stash holds the enabled text rather than the disabled message.
                if( USHUDInterface.Instance.DecorateButton.GetState(UIButton.State.Enabled))
                {
                    ToggleTooltip(false);
                    USHUDInterface.Instance.DecorateButton.SetState(UIButton.State.Enabled, false);
                }
                if( USHUDInterface.Instance.BuilderButton.GetState(UIButton.State.Enabled))
                {
                    USHUDInterface.Instance.BuilderButton.SetState(UIButton.State.Enabled, false);
                }
            }
        }

        // Outside the yard, disableDecorationMode stays false, so the buttons follow
        // editingIsActive alone. In the yard, a missed ray keeps them off even while editing is
        // active.
        if (!BuilderOptions.Instance.editingIsActive)
        {
            if (USHUDInterface.Instance.DecorateButton.GetState(UIButton.State.Enabled))
            {
                USHUDInterface.Instance.DecorateButton.SetState(UIButton.State.Enabled, false);
                USHUDInterface.Instance.BuilderButton.SetState(UIButton.State.Enabled, false);
            }
        }
        else if (!disableDecorationMode && BuilderOptions.Instance.editingIsActive)
        {
            if (!USHUDInterface.Instance.DecorateButton.GetState(UIButton.State.Enabled))
            {
                ToggleTooltip(true);
                USHUDInterface.Instance.DecorateButton.SetState(UIButton.State.Enabled, true);
                USHUDInterface.Instance.BuilderButton.SetState(UIButton.State.Enabled, true);
            }
        }
    }

    private void ToggleTooltip(bool state)
    {
        if (state == true && enabledTooltip != null)
        {
            USHUDInterface.Instance.DecorateButton.tooltip = enabledTooltip;
            // Cleared after restoring, so a later enable with nothing stashed leaves the current
            // tooltip alone.
            enabledTooltip = null;
        }
        else if (state == false)
        {
            enabledTooltip = USHUDInterface.Instance.DecorateButton.tooltip;
            USHUDInterface.Instance.DecorateButton.tooltip = Localization.Instance.Get(locDisabledTooltip);
        }
    }
}
