/*
 * Drives one entry of a user-name drop-down, configured by serialized index and face names. A
 * click sends the name at that index to the login form, swaps the drop-down for the login view,
 * loads that user's offline options and notifies the sound manager. Hover swaps the face only on a
 * UISubPicture whose two faces are both set.
 */
using UnityEngine;

public class USSelectUserName : UIScript
{
    string mNormalFace = null;
    string mHighlightFace = null;
    /// <summary>
    /// Stays -1 until serialized; an out-of-range index, such as 3 with three names, makes click
    /// and hover do nothing.
    /// </summary>
    int mIndex = -1;

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        if (mIndex >= 0 && mIndex < UserNameManager.Instance.userNames.Count)
        {
            EventReceiver.TriggerEvent("Set User Name",
                UserNameManager.Instance.userNames[mIndex]);
            EventReceiver.TriggerEvent("Show Login Drop Down", false);
            EventReceiver.TriggerEvent("Show Login", true);
			
			OptionsLoader.Instance.GetOfflineGameOptions(UserNameManager.Instance.userNames[mIndex]);
			SoundManager.Instance.onOptionsLoaded();
        }
    }

    public override void OnHover(bool isOverWidget)
    {
        if (owner is UISubPicture && mNormalFace != null && mHighlightFace != null &&
            mIndex >= 0 && mIndex < UserNameManager.Instance.userNames.Count)
        {
            UISubPicture picture = (UISubPicture)owner;

            if (isOverWidget)
            {
                picture.SetFace(mHighlightFace, true);
            }
            else
            {
                picture.SetFace(mNormalFace, true);
            }
        }
    }

    /// <summary>
    /// Called once per child node; tags it does not recognize are ignored.
    /// </summary>
    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Index"))
        {
            mIndex = node.AsInt();
        }
        else if (node.TagIs("NormalFace"))
        {
            mNormalFace = node.AsString();
        }
        else if (node.TagIs("HighlightFace"))
        {
            mHighlightFace = node.AsString();
        }
    }
}
