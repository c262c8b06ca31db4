/// <summary>
/// Scripts the central Simon button. It shows status text in a sibling Button Text area, switches
/// between success, fail and default faces named by serialized tags, and forwards every press and
/// release to the game, which starts a round only on release in WaitToStart.
/// </summary>
public class USSimonCenterBtn : USSimonWidget
{
    private UITextArea mBtnText;
    private UITextArea btnText
    {
        get
        {
            // Looked up on first use. If the sibling is missing this stays null and SetText does
            // nothing.
            if (mBtnText == null)
            {
                mBtnText = owner.parent.FindWidget("Button Text") as UITextArea;
            }

            return mBtnText;
        }
    }

    private string mSuccessFace;
    private string mFailFace;
    private string mDefaultFace;

    public override void OnHover(bool isOverWidget)
    {
        base.OnHover(isOverWidget);
    }

    public override void OnMouseButton(UnityEngine.KeyCode key, UnityEngine.Vector2 pos, bool isDown)
    {
        // A deactivated button neither runs base handling nor notifies the game.
        if (mIsDeactivated) return;

        base.OnMouseButton(key, pos, isDown);

        game.OnCenterBtnPressed(key, isDown);
    }

    public void SetText(string newText)
    {
        if (btnText != null)
        {
            btnText.text = newText;
        }
    }

    public void SetToSuccessFace()
    {
        // Faces apply only when the owner is a UISubPicture, and each face change also makes it
        // visible.
        UISubPicture subPic = owner as UISubPicture;
        if (subPic != null)
        {
            subPic.SetFace(mSuccessFace, true);
            subPic.visible = true;
        }
    }

    public void SetToFailFace()
    {
        UISubPicture subPic = owner as UISubPicture;
        if (subPic != null)
        {
            subPic.SetFace(mFailFace, true);
            subPic.visible = true;
        }
    }

    public void SetToDefaultFace()
    {
        UISubPicture subPic = owner as UISubPicture;
        if (subPic != null)
        {
            subPic.SetFace(mDefaultFace, true);
            subPic.visible = true;
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        if (node.TagIs("Success Face"))
        {
            mSuccessFace = node.AsString();
        }
        else if (node.TagIs("Fail Face"))
        {
            mFailFace = node.AsString();
        }
        else if (node.TagIs("Default Face"))
        {
            mDefaultFace = node.AsString();
        }
    }
}
