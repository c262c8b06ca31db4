/*
 * Draws fixed-position test buttons on every GUI pass. They switch the UI layout, send or accept
 * friend requests for hard-coded player ids, fetch friend requests, post a pending-friend-request
 * notification, and load a layout asset. The loaded layout is then deserialized into the UI
 * manager.
 */
using UnityEngine;

/// <summary>
/// This is a general purpose GUI script meant to accelerate testing and development.
/// </summary>
public class GuiScript : MonoBehaviour
{
    public string text = "ssdfa";
    private float mFadeDelay;

    void OnStart()
    {
    }

    void OnGUI()
    {
        // RepeatButton returns true on every GUI event while it is held, so one press can call
        // ChangeLayout many times, unlike the single-click buttons below.
        if (GUI.RepeatButton(new Rect(655, 25, 100, 30), "Friend list"))
        {
            UIManager.Instance.ChangeLayout("UI/Layouts/MiniGame_Fade_Layout.txt");
        }
        if (GUI.Button(new Rect(655, 55, 100, 30), "Add Friend Test"))
        {
            Debug.LogWarning(" request " + 1);
            FriendManager.Instance.ManageFriendByPlayerId(new GSFOID(4, 1, 1, 313), (int)MessageActionType.send, string.Empty);
        }
        if (GUI.Button(new Rect(655, 105, 100, 30), "accept request"))
        {
            FriendManager.Instance.ManageFriendByPlayerId(new GSFOID(4, 1, 1, 500), (int)MessageActionType.accept, string.Empty);
        }
        // Whatever its label says, this button only calls GetFriendRequests.
        if (GUI.Button(new Rect(655, 155, 100, 30), "remove Friend Test"))
        {
            FriendManager.Instance.GetFriendRequests();
        }

        if (GUI.Button(new Rect(655, 195, 100, 30), "TEST NOTIFICATION"))
        {
            Notification noti = new Notification(new GSFOID(4, 1, 1, 500));
            noti.fromPlayerId = new GSFOID(4, 1, 1, 500);
            Debug.LogWarning(" Send notification " + NotificationTypes.FriendRequestPending.ToString());
            NotificationService<Notification>.Notify(NotificationTypes.FriendRequestPending.ToString(), noti);
        }


        if (GUI.Button(new Rect(655, 455, 100, 30), "get reference"))
        {
            DownloadManager.LoadAsset("UI/Layouts/GeneralNotification_Layout.txt", OnLayoutLoaded, typeof(TreeNode));
        }
    }


    /// <summary>
    /// If the loaded object is not a TreeNode, the as-cast yields null, and that null is passed to
    /// SerializeFrom.
    /// </summary>
    private void OnLayoutLoaded(string path, object treenode, object param)
    {
        UIManager.Instance.SerializeFrom(treenode as TreeNode);
    }
}
