/*
 * One-time session setup run from the command queue. It fetches friends' online statuses and
 * stores them on FriendManager, then requests the active friend list. It also starts loading the
 * message center and friends list layouts and starts the tutorial and suggested-friends UI. The
 * static flag makes later runs end immediately.
 */
using UnityEngine;

class InitFriendMangerNotificationManagerCommand : QueueableObject
{
    public InitFriendMangerNotificationManagerCommand() { }
	public static bool hasDone = false; // prevent commands from being executed again in same session
    public override void Begin()
    {
		if(!hasDone){
			// The command ends only when this callback arrives, so until then it stays pending.
			FriendManager.Instance.GetOnlineStatuses(GetOnlineStatusesCompleted);
		}else{
			End();
		}
    }
    void GetOnlineStatusesCompleted(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetOnlineStatusesSvc.GSFResponse msg = (GSFGetOnlineStatusesSvc.GSFResponse)response.Body;
        FriendManager.Instance.statusList = msg.onlineStatuses;

        FriendManager.Instance.GetActiveFriendList();

        //Download popupmessage center gui
        DownloadManager.LoadAsset("UI/Layouts/MessageCenter_Layout.txt", OnMessageCenterLayoutLoaded, typeof(TreeNode));
        DownloadManager.LoadAsset("UI/Layouts/FriendsList_Layout.txt", OnFriendListDownLoad, typeof(TreeNode));
        TutorialManager.Instance.Start();
        SuggestFriendCenterGUI.Instance.Init();

		// The flag is set only after the setup above. End is called without waiting for the two
		// layout downloads to finish.
		hasDone = true;
        End();
    }
    private void OnMessageCenterLayoutLoaded(string path, object treenode, object param)
    {
        // The message center is initialised only after its layout has been added to the UI tree.
        UIManager.Instance.SerializeFrom(treenode as TreeNode);
        MessageCenterGUI.Instance.OnInitGUI();
    }
    private void OnFriendListDownLoad(string path, object treenode, object param){
        UIManager.Instance.SerializeFrom(treenode as TreeNode);
    }
}
