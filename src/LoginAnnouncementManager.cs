/*
 * Requests announcements, received gifts and avatar birthdays from the server through
 * UserServiceCall. Each typed response list is rebroadcast through NotificationService under a
 * named event, so callers subscribe to that event instead of getting a return value. The class
 * also holds separate user and global LoginAnnouncement lists, which loginAnnouncements merges on
 * demand. Marking an announcement read sends a request whose response handler does nothing.
 */
using System.Collections.Generic;


public class LoginAnnouncementManager : BaseCommunicationManager
{
	public static readonly LoginAnnouncementManager Instance = new LoginAnnouncementManager();

	private List<LoginAnnouncement> mGlobalAnnouncements = new List<LoginAnnouncement>();
	public List<LoginAnnouncement> globalAnnouncements { get { return mGlobalAnnouncements; } }

	private List<LoginAnnouncement> mUserAnnouncements = new List<LoginAnnouncement>();
	public List<LoginAnnouncement> userAnnouncements { get { return mUserAnnouncements; } }

	/// <summary>
	/// Builds a new list on every read, user announcements first and then global ones. For example,
	/// 2 user and 3 global give 5 items, with indices 0 and 1 being user items. Changes to the
	/// returned list do not touch the stored lists.
	/// </summary>
	public List<LoginAnnouncement> loginAnnouncements
	{
		get {
			List<LoginAnnouncement> combinedList = new List<LoginAnnouncement>();
			combinedList.AddRange( mUserAnnouncements );
			combinedList.AddRange( mGlobalAnnouncements );
			
			return combinedList;
		}
	}

	public void GetGlobalAnnouncements()
	{
		// The numeric first argument is passed to the service call as given. The response arrives
		// later in GetAnnouncementsHandler, and errors go to ErrorHandler.
		UserServiceCall
		(
			147,
			new GSFGetAnnouncementsSvc.GSFRequest(true),
			new GSFSession.CallResponseHandler(GetAnnouncementsHandler),
			new GSFSession.CallErrorHandler(ErrorHandler),
			new object[0]
		);
	}

	public void ReadGlobalAnnouncements(GSFOID announcementID)
	{
		UserServiceCall
		(
			523,
			new GSFMarkAnnouncementReadSvc.GSFRequest(announcementID, true),
			new GSFSession.CallResponseHandler(ReadAnnouncementsHandler),
			new GSFSession.CallErrorHandler(ErrorHandler),
			new object[0]
		);
	}
	
	/// <summary>
	/// The response is ignored, so callers of ReadGlobalAnnouncements get no confirmation.
	/// </summary>
	private void ReadAnnouncementsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{

	}
	
	public void GetGiftAnnouncements(GSFPlayerGiftAction action, GSFOID fromPlayerId)
	{
		// The gift action enum is sent to the service as its int value.
		UserServiceCall
		(
			145,
			new GSFGetPlayerReceivedGiftsSvc.GSFRequest((int)action, fromPlayerId),
			new GSFSession.CallResponseHandler(GetReceivedGiftsHandler),
			new GSFSession.CallErrorHandler(ErrorHandler),
			new object[0]
		);
	}
	
	public void GetAvatarBirthdayAnnouncements()
	{
		UserServiceCall
		(
			193,
			new GSFGetPlayerAvatarsByBirthdaySvc.GSFRequest(),
			new GSFSession.CallResponseHandler(GetAvatarBirthdaysHandler),
			new GSFSession.CallErrorHandler(ErrorHandler),
			new object[0]
		);
	}
	
	private void GetAnnouncementsHandler(GSFSession session, GSFResponseMessage response, 
			GSFRequestMessage request, params object[] viewContext)
	{
		// Casts the body without a check, so a body of any other type throws InvalidCastException.
		GSFGetAnnouncementsSvc.GSFResponse typedResponse = (GSFGetAnnouncementsSvc.GSFResponse)response.Body;

		// Listeners get the raw GSFAnnouncement list, not LoginAnnouncement objects, and this
		// handler does not fill mGlobalAnnouncements.
		NotificationService<List<GSFAnnouncement>>.Notify("GlobalAnnouncementsLoaded", typedResponse.announcements);
	}
	
	private void GetReceivedGiftsHandler(GSFSession session, GSFResponseMessage response, 
			GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerReceivedGiftsSvc.GSFResponse typedResponse = (GSFGetPlayerReceivedGiftsSvc.GSFResponse)response.Body;
		
		NotificationService<List<GSFPlayerGift>>.Notify("PlayerReceivedGiftsLoaded", typedResponse.playerGifts);
	}
	
	private void GetAvatarBirthdaysHandler(GSFSession session, GSFResponseMessage response, 
			GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerAvatarsByBirthdaySvc.GSFResponse typedResponse = (GSFGetPlayerAvatarsByBirthdaySvc.GSFResponse)response.Body;
		
		NotificationService<List<GSFPlayerAvatar>>.Notify("AvatarBirthdaysLoaded", typedResponse.avatars);
	}
}
