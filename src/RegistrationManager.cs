/*
 * Holds one shared set of registration answers and drives registration through server calls.
 * SetData fills the fields from UI input, and RegisterPlayer starts a username check. The check's
 * response handler sends the register-player request when the free flag is set. Server errors go
 * to the inherited ErrorHandler.
 */
using UnityEngine;

public class RegistrationData {
	public bool free;
	public string secret;
	public string username;
	public string password;
	public string parentEmail;
	public int day;
	public int month;
	public int year;
	public string gender;
	public string nickname;
	public GSFOID playerID;
}

//singleton class to interface with services and manage registration data
public class RegistrationManager : BaseCommunicationManager
{
	#region Instance

	private RegistrationManager() {}
	public static readonly RegistrationManager Instance = new RegistrationManager();

	public RegistrationData currentData = new RegistrationData();
	
	#endregion

	#region Public Methods

	/// <summary>
	/// Unknown property names are ignored. "free" becomes true only for the exact lowercase string
	/// "true". day, month and year unbox the value, so it must be a boxed int or the cast throws.
	/// nickname and playerID are never set here.
	/// </summary>
	public void SetData(string property, object value) {
		switch (property) {
			case "free": currentData.free = (value.ToString() == "true"); break;
			case "secret": currentData.secret = value.ToString(); break;
			case "username": currentData.username = value.ToString(); break;
			case "password": currentData.password = value.ToString(); break;
			case "parentEmail": currentData.parentEmail = value.ToString(); break;
			case "day": currentData.day = (int)value; break;
			case "month": currentData.month = (int)value; break;
			case "year": currentData.year = (int)value; break;
			case "gender": currentData.gender = value.ToString(); break;
		}
	}
	
	public void RegisterPlayer() {
		CheckUsername(currentData.username);
	}
	
	public void RegisterAvatar(string secretCode, GSFOID playerID) {
	}
	
	public void CheckUsername(string username) {
		UserServiceCall((int)GSFService.Services.GSFCHECKUSERNAME, new GSFCheckUsernameSvc.GSFRequest(username, null), CheckUsernameResponseHandler, ErrorHandler);
	}

	// on the map editor end, the only thing we need after registration is to just update the name of the avatar.
	// registration of the avatar is already completed for us on the GS end
	public void UpdateAvatarName(string avatarName, GSFOID playerAvatarID) {
		UserServiceCall((int)GSFService.Services.GSFUPDATEAVATARNAME, new GSFUpdateAvatarNameSvc.GSFRequest(avatarName, playerAvatarID), UpdateAvatarNameResponseHandler, ErrorHandler);
	}

	#endregion

	#region Response Handlers

	void RegisterPlayerResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		// Clears the stored player ID once the register-player response arrives.
		currentData.playerID = null;
	}

	void RegisterAvatarResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request) {
	}

	void UpdateAvatarNameResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
	}
	
	/// <summary>
	/// Registration goes ahead only for free accounts and does not read the check's response body.
	/// The birth date sent is a fixed constructed value rather than the stored day, month and year,
	/// and nickname is whatever currentData already holds.
	/// </summary>
	void CheckUsernameResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		if (currentData.free) {
			System.DateTime date = new System.DateTime(2000, 1, 1);
			UserServiceCall((int)GSFService.Services.GSFREGISTERPLAYER, new GSFRegisterPlayerSvc.GSFRequest(currentData.username, currentData.password, currentData.parentEmail, date, currentData.gender, null, currentData.nickname, string.Empty, true, string.Empty, string.Empty, 0), RegisterPlayerResponseHandler, ErrorHandler);
		}
	}
	
	void RedeemSecretCodeResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		RegisterAvatar(currentData.secret, currentData.playerID);
	}
	
	#endregion
}
