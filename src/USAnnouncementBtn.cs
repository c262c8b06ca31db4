/*
 * On click, queues the loading of global and then user announcements. When
 * "UserAnnouncementCmdRetrieved" fires, it loads the layout asset named by the serialized Layout
 * tag and builds the UI from it.
 */
using UnityEngine;


public class USAnnouncementBtn : UIScript
{
	private string mAnnouncementLayout;

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		// A listener is added on each click and removed inside the handler.
		NotificationService<bool>.AddListener("UserAnnouncementCmdRetrieved", HandleAnnouncementLoadComplete);

		LoadQueue loadAnnouncementsQueue = new LoadQueue("AnnouncementQueue");
		
		loadAnnouncementsQueue.AddLoadCommand(new LoadGlobalAnnouncementsCommand());
		
		LoadUserAnnouncementsCommand loadUserAnnouncements = new LoadUserAnnouncementsCommand();
		loadUserAnnouncements.lastInQueue = true;
		loadAnnouncementsQueue.AddLoadCommand(loadUserAnnouncements);
	}

	private void HandleAnnouncementLoadComplete(bool dummyParam)
	{
		NotificationService<bool>.RemoveListener("UserAnnouncementCmdRetrieved", HandleAnnouncementLoadComplete);

		// Without a Layout tag, the event is still consumed and only a warning is logged.
		if (string.IsNullOrEmpty(mAnnouncementLayout))
		{
			Debug.LogWarning("Announcement layout is not specified.");
			return;
		}

		DownloadManager.LoadAsset(mAnnouncementLayout, OnLayoutLoaded, typeof(TreeNode));
	}

	private void OnLayoutLoaded(string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom(treenode as TreeNode);
	}

	public override void OnSerializeFrom(TreeNode node)
	{

		if (node.TagIs("Layout"))
		{ 
			mAnnouncementLayout = node.AsString();
		}
	}
}
