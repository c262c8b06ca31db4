/// <summary>
/// Places a floating text label over a game object on screen. OnEnable adds a hidden container
/// widget and a label under the shared root widget, then CalculateOffset sets the world offset
/// above the object from its measured height. The Calculate override projects that point to the
/// screen each time it runs, hides the widget when the point is too far away, behind the camera,
/// occluded or off-screen, and otherwise places it using text size cached by GetContentSize. Update
/// shows or hides the label from the static ShowAll flag and the instance visible flag, and runs
/// any deferred offset calculation.
/// </summary>
public class EntityName : EntityAttachedWidget
{
    public static bool ShowAll = true;
    public string fontName = "FONT 14 Privaza AW Titling";
    protected UILabel mLabel;
    private bool mTextChanged = true;
    private UnityEngine.Vector2 mSavedSize = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 mLastPos = UnityEngine.Vector2.zero;  // passed back from camera can change slightly - force a constant if it's really close to prevent jitter.
    /// <summary>
    /// When nothing has been assigned, the getter falls back to the UIManager root, and returns
    /// null when there is no UIManager either.
    /// </summary>
    private static UIWidget mEntityNames; // Replaced usage of entityNames (below) with getter/setter to also double-check for a valid UIManager.Instance.root
    public static UIWidget entityNames
    {
        get {
            if (mEntityNames != null) {
                return mEntityNames;
            } else if (UIManager.Instance != null) {
                return UIManager.Instance.root;
            } else {
                return null;
            }
        }
        set {
            mEntityNames = value;
        }
    }

    public bool DisplayUnder;
    public bool visible;  // set false to hide widget...  hidden is the default
    public bool TestOcclusion;    // toggle on to test for "is character visible".  Uses simple raycast test.


    /// <summary>
    ///   Called when the object becomes enabled.
    /// </summary>
    public void OnEnable()
    {
        alignBottom = true;
        screenOffset = -20;
        string name = gameObject.name + " widget";
        int postfix = 0;

        // Without a root no widget is made, so mLabel stays null and a later enable tries again.
        UIWidget root = entityNames;
        if (root == null)
            return;

        // The widget and label made on an earlier enable are reused rather than added again.
        if (mLabel != null) {
            CalculateOffset();
            return;
        }

        while (root.FindWidget(name) != null) {
            postfix++;
            name += postfix;
        }
        // The container starts hidden and ignores events, so the label never takes input; the
        // label sits on layer 1 above the container.
        widget = root.AddWidget<UIWidget>(gameObject.name + " name widget", false);
        widget.layer = 0;
        widget.visible = false;
        widget.eventHandling = (uint)UIWidget.EventHandling.None;
        mLabel = widget.AddWidget<UILabel>(gameObject.name + " Flag");
        mLabel.eventHandling = (uint)UIWidget.EventHandling.None;
        mLabel.alignment = UnityEngine.TextAnchor.MiddleCenter;
        mLabel.textColor = UnityEngine.Color.white;
        mLabel.layer = 1;
        mLabel.font = UIManager.Instance.GetFont(fontName);
        mLabel.shadow = true;
        CalculateOffset();
    }

    /// <summary>
    /// Zero means the height has not been measured yet, so CalculateOffset measures once and keeps
    /// the result; if the measured height is zero it measures again on the next call.
    /// </summary>
    float maxY = 0;
    int delayCalculate;
    float mXShift;
    public void DelayedCalculateOffset()
    {
        // Update counts this down, so CalculateOffset runs on the second Update after this call
        // rather than at once.
        delayCalculate = 2;
    }

    public void CalculateOffset()
    {
        UnityEngine.Vector3 off = UnityEngine.Vector3.zero;
        if (maxY == 0) {
            UnityEngine.Renderer[] rends = gameObject.GetComponentsInChildren<UnityEngine.Renderer>();
            foreach (UnityEngine.Renderer r in rends) {
                if (r is UnityEngine.ParticleRenderer)
                    continue;
                if (!r.enabled)
                    continue;
                // Renderers no camera currently sees are skipped, so hidden parts do not raise the
                // label.
                if (!r.isVisible)
                    continue;
                if (!r.gameObject.active)
                    continue;
                UnityEngine.Vector3 rb = r.bounds.max - gameObject.transform.position;
                if (rb.y > maxY)
                    maxY = rb.y;
            }
            UnityEngine.Collider[] cols = gameObject.GetComponentsInChildren<UnityEngine.Collider>();
            foreach (UnityEngine.Collider c in cols) {
                if (!c.gameObject.active)
                    continue;
                UnityEngine.Vector3 cb = c.bounds.max - gameObject.transform.position;
                if (cb.y > maxY)
                    maxY = cb.y;
            }
            off.y = maxY;
            // Expects a Collider on this object and subtracts half its height, then pads by 20%.
            // Example: top at 2.0 and collider height 1.8 give (2.0 - 0.9) * 1.2 = 1.32.
            off.y -= gameObject.GetComponent<UnityEngine.Collider>().bounds.size.y / 2;
            off.y = off.y * 1.2f;
            // The offset is mirrored below the object and the label is aligned to the top instead
            // of the bottom.
            if (DisplayUnder) {
                off.y = -off.y;
                screenOffset = 0;
                alignBottom = false;
                alignTop = true;
            }
            offset = off;
        }
    }

    /// <summary>
    ///   Called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        if (mLabel == null)
            return;
        // The label is shown only while both flags are true and is hidden as soon as either is
        // false.
        if (ShowAll && visible && !mLabel.visible) {
            mLabel.visible = true;
        } else if (!ShowAll || !visible) {
            if (mLabel.visible) {
                mLabel.visible = false;
            }
        }

        if (delayCalculate > 0) {
            delayCalculate--;
            if (delayCalculate == 0)
                CalculateOffset();
        }

    }
    public void SetID(string id)
    {
        mTextChanged = true;
        mLabel.text = IdToUserName(id);
    }

    public void SetName(string name)
    {
        mTextChanged = true;
        mLabel.text = name;
    }

    public string GetName()
    {
        return mLabel.text;
    }

    public void SetVisibility(bool flag)
    {
        mLabel.visible = flag;
    }

    protected override void Calculate()
    {
        // Positioning is skipped entirely while the loading screen is active.
        if (AWLoadingScreen.isActive) return;
        base.Calculate();
    }

    protected override void Calculate(UnityEngine.Vector3 pos3)
    {
        if (CameraManager.Instance.activeCamera == null)
            return;
        float camNear = CameraManager.Instance.activeCamera.nearClipPlane;

        UnityEngine.Vector3 dir = pos3 - CameraManager.Instance.activeCamera.transform.position;
        UnityEngine.Vector3 heading = CameraManager.Instance.activeCamera.transform.rotation * UnityEngine.Vector3.forward;
        bool occlusion = false;
        if (TestOcclusion) {
            occlusion = UnityEngine.Physics.Raycast(CameraManager.Instance.activeCamera.transform.position, dir, UnityEngine.Mathf.Min(visibleRadius, dir.magnitude),
                                (int)RaycastLayer.cameraCollisionMask);
        }
        // The widget is hidden when the distance beyond the near clip plane reaches visibleRadius,
        // when the point is at or behind the camera plane (dot product of 0 or less), or when the
        // occlusion raycast hits.
        if (dir.magnitude - camNear >= visibleRadius || UnityEngine.Vector3.Dot(dir, heading) <= 0 || occlusion) {
            if (mWidget != null)
                mWidget.visible = false;
            return;
        }
        UnityEngine.Vector2 screenPos = CameraManager.Instance.activeCamera.WorldToScreenPoint(pos3);
        // Screen points count y from the bottom, while widget rects count it from the top.
        // Example: height 768, screenOffset -20 and y 300 give 768 + 20 - 300 = 488.
        screenPos.y = UnityEngine.Screen.height - screenOffset - screenPos.y;
        screenPos.x = UnityEngine.Mathf.Floor(screenPos.x);
        screenPos.y = UnityEngine.Mathf.Floor(screenPos.y);
        // Moves under 2 pixels keep the previous position. Example: from (100,200) to (101,201) is
        // about 1.41, so the label stays at (100,200).
        if ((screenPos - mLastPos).magnitude < 2) {
            screenPos = mLastPos;
        } else {
            mLastPos = screenPos;
        }
        if (screenPos.x <= 0 || screenPos.x >= UnityEngine.Screen.width || screenPos.y <= 0 || screenPos.y >= UnityEngine.Screen.height) {
            if (mWidget != null)
                mWidget.visible = false;
            return;
        }

        UnityEngine.Vector2 size = GetContentSize();
        // With no measurable text the widget is left as it was.
        if (size.x == 0 && size.y == 0) {
            return;
        }

        // The label is centred on the point. Example: size (80,15) at (400,488) gives x 360 and y
        // 480.5, or 465.5 with alignBottom.
        float x = screenPos.x - (size.x * 0.5f);
        float y = screenPos.y - (size.y * 0.5f);
        if (alignBottom) {
            y = screenPos.y - (size.y * 1.5f);
        } else if (alignTop) {
            y = screenPos.y + (size.y * 1.5f);
        }
        // While the avatar's own radial menu is open, the label shifts left by half the text
        // width; that width is measured once and kept in mXShift.
        if ((gameObject == AvatarManager.Instance.activeAvatarObject)
            && (RadialMenuManager.Instance != null)
            && (RadialMenuManager.Instance.activeMenu != null)
            && RadialMenuManager.Instance.activeMenu.owner.visible) {
            if (mXShift == 0) {
                mXShift = mLabel.font.GetSize(mLabel.text, 0, mLabel.text.Length) / 2;
            }
            x -= mXShift;
        }

        x = UnityEngine.Mathf.Floor(x);
        y = UnityEngine.Mathf.Floor(y);
        if (mWidget != null && UIManager.Instance != null) {
            // The position is divided by the resolution scale, but the size is not.
            mWidget.region.SetRect(x / UIManager.Instance.resolutionScale, y / UIManager.Instance.resolutionScale, size.x, size.y);
            mWidget.visible = true;
        }
    }

    protected override UnityEngine.Vector2 GetContentSize()
    {
        // The text is measured again only after SetID or SetName; otherwise the saved size is
        // returned.
        if (mTextChanged && mLabel != null) {
            UnityEngine.GUIStyle style = new UnityEngine.GUIStyle();
            style.font = mLabel.font.font;
            UnityEngine.GUIContent content = new UnityEngine.GUIContent();
            content.text = mLabel.text;
            UnityEngine.Vector2 size = style.CalcSize(content);
            // A zero height falls back to 15 so the rect is never flat.
            if (size.y == 0)
                size.y = 15;
            size.x = UnityEngine.Mathf.Floor(size.x);
            size.y = UnityEngine.Mathf.Floor(size.y);
            mTextChanged = false;
            mSavedSize = size;
            return size;
        } else {
            return mSavedSize;
        }
    }

    private string IdToUserName( string id ) {
        // Each known id maps to a fixed display name; any other id logs a warning and falls back
        // to the game object's name.
        if (id == "OID=4-1-1-273") {
            return "Avery";
        } else if (id == "OID=4-1-1-274") {
            return "Blake";
        } else if (id == "OID=4-1-1-275") {
            return "Casey";
        } else if (id == "OID=4-1-1-276") {
            return "Dana";
        } else if (id == "OID=4-1-1-277") {
            return "Emery";
        } else if (id == "OID=4-1-1-278") {
            return "Finley";
        } else if (id == "OID=4-1-1-279") {
            return "Gray";
        } else if (id == "OID=4-1-1-280") {
            return "Harper";
        } else if (id == "OID=4-1-1-281") {
            return "Indigo";
        } else if (id == "OID=4-1-1-282") {
            return "Jordan K";
        } else if (id == "OID=4-1-1-585") {
            return "Kendall";
        } else {
            UnityEngine.Debug.LogWarning("ID unknown: " + id);
            return gameObject.name;
        }
    }
}
