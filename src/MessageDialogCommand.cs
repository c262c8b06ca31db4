/// <summary>
/// Holds a dialog's type, title, text and check flag until Begin runs, then asks
/// MessageDialogManager to create that dialog and ends at once.
/// </summary>
class MessageDialogCommand : QueueableObject
{
    MessageDialogManager.MessageType mType;
    string mTitle;
    string mMessage;
    bool mCheckSame;

    public MessageDialogCommand(MessageDialogManager.MessageType type, string title, string message, bool checkSame)
    {
        mType = type;
        mTitle = title;
        mMessage = message;
        mCheckSame = checkSame;
    }
    public override void Begin()
    {
        MessageDialogManager.Instance.Create(mType, mTitle, mMessage, mCheckSame);

        End();
    }
}
