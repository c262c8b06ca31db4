/*
 * Turns a water object into a fishing spot. While the static rod-equipped flag is set and the
 * pointer is not over UI or a blocking menu, hovering and pressing raycast from the mouse to the
 * water. The hit point is measured against the avatar, and the cursor face shows whether it is
 * within 8 metres. mInRange carries that result to OnMouseUpAsButton. If the player is grounded
 * and not mounted, that handler posts TriggerFishingGame with the fish group and the hit point as
 * the bobber position.
 */
using UnityEngine;

public class FishingWaterSetup : MonoBehaviour {

	public class Params {
		public string group;
		public Vector3 bobberPosition;
	}

	/// <summary>
	/// Greatest distance in metres from the avatar to the clicked water point that still allows a
	/// cast.
	/// </summary>
	private const float range = 8.0f; // in meters

    public string fishGroup = string.Empty;

    private bool mInRange = false;

    private USAWCursor mCursorScript;

    /// <summary>
    /// Static, so one flag set through SetRodEquipped is shared by every water object.
    /// </summary>
    private static bool mRodEquipped = false;

    public static void SetRodEquipped(bool equipped)
    {
        mRodEquipped = equipped;
    }

    public static bool IsRodEquiped()
    {
        return mRodEquipped;
    }
    public static bool IsOverWidget()
    {
        // Keeps the current widget-under-mouse so it can be restored after the lookups below.
        UIWidget mouseWidget = UIManager.Instance.widgetUnderMouse;
        UIManager.Instance.FindWidgetUnderMouse(1);

        // Mouse position is divided by the resolution scale to get UI coordinates.
        UIWidget vw = UIManager.Instance.root.FindVisibleWidget(Mouse.Instance.position / UIManager.Instance.resolutionScale);

        // Any visible widget, any listed menu, or any active reward, transition, teleport or
        // dressing load counts as over UI and blocks fishing input.
        bool overMenucore = vw != null || HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.AquariumEdit) ||
                HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.FishingReward) ||
                HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.NPCShop) ||
                HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MissionDetails) ||
                HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.TaskDescription) ||
                HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.TaskDeclined) ||
                HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Microgame) ||
                HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Trading) ||
                RewardSequenceManager.Instance.isActive ||
                RewardSequenceAsyncManager.Instance.popupOpen ||
                TransitionManager.Instance.QueueActive("TransitionQueue") ||
                USNpcTeleport.Active ||
                USDressingArea.loading;

        UIManager.Instance.SetWidgetUnderMouse(mouseWidget);

        return overMenucore;
    }

    public RaycastHit GetDistanceToPlayer()
    {
        RaycastHit hit;
        hit = new RaycastHit();
        if (Camera.main != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // If there is no main camera or the ray misses, hit stays default and its point is the
            // world origin, so the distance check below measures from there.
            Physics.Raycast(ray, out hit);
        }

        return hit;
    }

    private USAWCursor CursorScript
    {
        get
        {
            // Fetched lazily and cleared when the application loses focus, so it is looked up
            // again afterwards.
            if (mCursorScript == null)
            {
                mCursorScript = UIManager.Instance.cursor.GetScript<USAWCursor>();
            }

            return mCursorScript;
        }
    }

    private void OnMouseDown()
    {
        if (mRodEquipped && !IsOverWidget())
        {
            RaycastHit hit = GetDistanceToPlayer();
            // For example, a hit 10 m from the avatar exceeds the 8 m range, so the disabled face
            // is shown and mInRange becomes false.
            float distance = Vector3.Distance(hit.point, AvatarManager.Instance.activeAvatarObject.transform.position);

            if (CursorScript != null)
            {
                CursorScript.overrideScript = true;
                if (distance > range)
                {
                    UIManager.Instance.cursor.image.SetFace(CursorManager.fishDisabledFace, true);
                    mInRange = false;
                }
                else
                {
                    UIManager.Instance.cursor.image.SetFace(CursorManager.fishClickFace, true);
                    mInRange = true;
                }
            }
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            mCursorScript = null;
        }
    }

    private void OnMouseUpAsButton()
	{
        // mInRange holds the result of the most recent OnMouseDown or OnMouseOver.
        if (mInRange && mRodEquipped && !IsOverWidget())
        {
            RaycastHit hit = GetDistanceToPlayer();

            Params p = new Params();
            p.group = fishGroup;
            p.bobberPosition = hit.point;
            
            // If the player is airborne or mounted, the release is ignored and no game is
            // triggered.
            if (PlayerController.Instance.isGrounded && !LDScriptManager.Instance.playerMounted)
            {
                NotificationService<Params>.Notify("TriggerFishingGame", p);
            }
        }
	}

	private void OnMouseOver()
	{
        // Hover handling is skipped while the fishing UI is up.
        if (!FishingGameState.fishingUIActive && mRodEquipped && !IsOverWidget())
        {
            RaycastHit hit = GetDistanceToPlayer();
            float distance = Vector3.Distance(hit.point, AvatarManager.Instance.activeAvatarObject.transform.position);

            if (CursorScript != null)
            {
                CursorScript.overrideScript = true;

                if (distance > range)
                {
                    // Make sure we are not already showing the face we want to show, only
                    // set it if we need to
                    if (UIManager.Instance != null && UIManager.Instance.cursor != null 
                        && UIManager.Instance.cursor.image != null 
                        && UIManager.Instance.cursor.image.face != null 
                        && UIManager.Instance.cursor.image.face.name != CursorManager.fishDisabledFace)
                    {
                        UIManager.Instance.cursor.image.SetFace(CursorManager.fishDisabledFace, true);
                    }

                    mInRange = false;
                }
                else
                {

                    // Same guard as above, for the in-range hover face.
                    if (UIManager.Instance != null && UIManager.Instance.cursor != null
                        && UIManager.Instance.cursor.image != null
                        && UIManager.Instance.cursor.image.face != null
                        && UIManager.Instance.cursor.image.face.name != CursorManager.fishOverFace)
                    {
                        UIManager.Instance.cursor.image.SetFace(CursorManager.fishOverFace, true);
                    }
                    mInRange = true;
                }
            }
        }
	}
}
