/*
 * Loads the global announcements shown at login into LoginAnnouncementManager, and ends once every
 * image and text asset they reference has arrived. Begin subscribes to the announcement
 * notification and then requests the list. HandleAnnouncements first counts the assets and then
 * starts their downloads, passing each announcement record along as the callback parameter.
 * HandleImage and HandleText fill that record and bump a shared counter, and CheckFinished ends
 * the command when the counter matches the total. A "gotozone" button stores a zone name, and
 * GoToZone later resolves it by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class LoadGlobalAnnouncementsCommand : QueueableObject
{
	/// <summary>
	/// Total number of "Images" and "Treenode" entries across all announcements; fixed before any
	/// download starts.
	/// </summary>
	int assetCount = 0;
	/// <summary>
	/// Completed asset callbacks; the command ends when this equals assetCount.
	/// </summary>
	int assetsLoaded = 0;

	public override void Begin()
	{
		// The listener is attached before the request so a response raised during
		// GetGlobalAnnouncements is not missed.
		NotificationService<List<GSFAnnouncement>>.AddListener("GlobalAnnouncementsLoaded", HandleAnnouncements);
		LoginAnnouncementManager.Instance.GetGlobalAnnouncements();
	}

	void HandleAnnouncements(List<GSFAnnouncement> announcements)
	{
		// Unsubscribed on the first response so a later broadcast of the same event cannot rerun
		// this command.
		NotificationService<List<GSFAnnouncement>>.RemoveListener("GlobalAnnouncementsLoaded", HandleAnnouncements);
		LoginAnnouncementManager.Instance.globalAnnouncements.Clear();

		// No announcements, or a player who has registered, ends the command at once and leaves
		// the cleared list empty.
		if(announcements.Count==0 || ClientManager.Instance.hasRegistered)
		{
			End();
		}
		else
		{
			// Sorted by ordinal ascending, so globalAnnouncements is filled in display order.
			announcements.Sort(delegate(GSFAnnouncement a1, GSFAnnouncement a2)
			{
				return a1.ordinal.CompareTo(a2.ordinal);
			});

			// Counting is done in a separate pass before any LoadAsset call, so a download that
			// completes before the loading loop ends is compared against the full total. For
			// example, two announcements, one with Images and Treenode and one with only Images,
			// give assetCount 3, and End runs after the third callback.
			foreach(GSFAnnouncement announcement in announcements)
			{
				foreach(KeyValuePair<string, List<GSFAsset>> asset in announcement.assetMap)
				{
					if(asset.Key=="Images" || asset.Key=="Treenode")
					{
						++assetCount;
					}
				}
			}

			foreach(GSFAnnouncement announcement in announcements)
			{
				LoginAnnouncement loginAnnouncement = new LoginAnnouncement();
				loginAnnouncement.oid = announcement.oid;
				loginAnnouncement.ordinal = announcement.ordinal;
				LoginAnnouncementManager.Instance.globalAnnouncements.Add(loginAnnouncement);

				foreach(KeyValuePair<string, List<GSFAsset>> asset in announcement.assetMap)
				{
					if(asset.Key=="Images")
					{
						// Only the first asset of each list is loaded; the LoginAnnouncement is
						// passed as the parameter so the callback knows which record to fill.
						DownloadManager.LoadAsset(asset.Value[0], HandleImage, typeof(Texture2D), loginAnnouncement, false, false);
					}
					else if(asset.Key=="Treenode")
					{
						DownloadManager.LoadAsset(asset.Value[0], HandleText, typeof(TreeNode), loginAnnouncement, false, false);
					}
				}
			}

			// With no image or text assets, CheckFinished sees 0 == 0 and ends immediately.
			if(assetCount==0f)
			{
				CheckFinished();
			}
		}
	}

	void HandleImage(string path, object texture, object param)
	{
		LoginAnnouncement announcement = param as LoginAnnouncement;

		announcement.picture = texture as Texture2D;

		++assetsLoaded;
		CheckFinished();
	}

	void HandleText(string path, object nodeObj, object param)
	{
		TreeNode root = nodeObj as TreeNode;
		LoginAnnouncement announcement = param as LoginAnnouncement;

		// Children tagged header, copy and button fill the record; other tags are skipped.
		if(root.children!=null)
		{
			foreach(TreeNode node in root.children)
			{
				if (node.TagIs("Announcement"))
				{
					// The recursive call also increments assetsLoaded on its own, so one count is
					// taken back first and the asset it came from still adds exactly one.
					--assetsLoaded;
					HandleText(path, node, announcement);
				}
				else if(node.TagIs("header"))
				{
					announcement.header = node.AsString();
				}
				else if(node.TagIs("copy"))
				{
					announcement.copy = node.AsString();
				}
				else if(node.TagIs("button"))
				{
					string type = node.AsString();
					// Button types are compared lower-cased; only "gotozone" is handled, taking
					// its target from the "zone" child, and any other type leaves goButton unset.
					switch (type.ToLower()) {
					case "gotozone":
                            announcement.param = node.GetChild("zone").AsString();
                            announcement.goButton = GoToZone;
						break;
					}
				}
			}
		}

		++assetsLoaded;
		CheckFinished();
	}

	void CheckFinished()
	{
		if(assetsLoaded==assetCount)
		{
			End();
		}
	}

	void GoToZone(object param)
	{
		// Zones are matched by exact name and the first match is travelled to; with no match only
		// a warning is logged.
		string name = param as string;

		foreach(GSFZone zone in ZoneManager.Instance.zones)
		{
			if(zone.name==name)
			{
				ZoneManager.Instance.TravelToZone(zone.oid, true);
				return;
			}
		}

		Debug.LogWarning("Zone not found!");
	}
}
