/// <summary>
/// Button script that renames an avatar. Releasing the left mouse button opens a naming dialog
/// filled in with currentAvatar's name, and the chosen name is sent to the user service together
/// with the avatar's oid. On success, the name taken from the sent request goes to the callback set
/// by AssignAvatarRenamedCallback so that pages can update. A service error is only logged, and
/// currentAvatar itself is left unchanged here.
/// </summary>
internal class USJournalRenameAvatar : UIScript
{
    private OnAvatarRenamed mOnAvatarRenamed = null;

    public GSFPlayerAvatar currentAvatar;

    private NameAvatar nameAvatarDlg;
    public delegate void OnAvatarRenamed(string newName);

    public void AssignAvatarRenamedCallback(OnAvatarRenamed callback)
    {
        mOnAvatarRenamed = callback;
    }

    public override void OnMouseButton(UnityEngine.KeyCode key, UnityEngine.Vector2 pos, bool isDown)
    {
        base.OnMouseButton(key, pos, isDown);

        if (key == UnityEngine.KeyCode.Mouse0
            && isDown == false)
        {
            RenameAvatar();
        }
    }

    private void RenameAvatar()
    {
        nameAvatarDlg = new NameAvatar("new Container Panel 599", "Journal", AvatarRenamedHandler, null, currentAvatar.name);
    }

    private void AvatarRenamedHandler(string avatarName, object callData)
    {
        ClientManager.Instance.UserServiceCall(GSFService.UPDATE_AVATAR_NAME,
            new GSFUpdateAvatarNameSvc.GSFRequest(avatarName, currentAvatar.oid),
            RenameAvatarHandler, RenameAvatarErrorHandler, 0);
    }

    private void RenameAvatarHandler(GSFSession session, GSFResponseMessage response,
        GSFRequestMessage request, params object[] viewContext)
    {
        GSFUpdateAvatarNameSvc.GSFRequest req = (GSFUpdateAvatarNameSvc.GSFRequest)request.Body;

        // Call the callback function to update each pages
        if (mOnAvatarRenamed != null)
        {
            mOnAvatarRenamed(req.avatarName);
        }
    }

    private void RenameAvatarErrorHandler(GSFSession session, GSFErrorMessage error,
        GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
    }
}
