/// <summary>
/// Holds the intro's avatar and world choices in one static instance created with the class, as
/// plain get/set properties with no checks. The two Slod ids build a new GSFOID from fixed values
/// on every read.
/// </summary>
public class SelectionsManager 
{
	private static SelectionsManager mInstance = new SelectionsManager();
	public static SelectionsManager Instance{get{ return mInstance;}}
	
	private string mAvatarName;
	public string avatarName{ get{ return mAvatarName;} set{mAvatarName = value;}}
	
	private string mWorldName;
	public string worldName{ get{ return mWorldName;} set{mWorldName = value;}}

	private GSFOID mAvatarId;
	public GSFOID avatarId{ get{ return mAvatarId;} set{mAvatarId = value;}}
	
	private GSFOID mPantsId;
	public GSFOID pantsId{ get{ return mPantsId;} set{mPantsId = value;}}
	
	private GSFOID mShirtId;
	public GSFOID shirtId{ get{ return mShirtId;} set{mShirtId = value;}}

	public GSFOID pantsSlodId{get{ return new GSFOID(4, 4, 0, 2759634L); }}
	public GSFOID shirtSlodId{get{ return new GSFOID(4, 4, 0, 2759812L); }}
}
