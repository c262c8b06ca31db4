/// <summary>
/// Requests a UI layout as a TreeNode. With no callback, OnLayoutLoaded feeds the layout to
/// UIManager; otherwise the caller's callback gets it. When waitForLoad is true the command ends
/// after the callback runs, and a caller's callback is wrapped so that End follows it. When
/// waitForLoad is false, or the request fails to start, the command ends right after LoadAsset.
/// </summary>
public class LoadUILayoutCommand : QueueableObject
{
    private string mPath;
    private bool mWaitForLoad = false;
    private DownloadManager.LoadAssetCallback mCallback = null;

    public LoadUILayoutCommand(string path)
    {
        mPath = path;
    }

    public LoadUILayoutCommand(string path, bool waitForLoad)
    {
        mPath = path;
        mWaitForLoad = waitForLoad;
    }

    public LoadUILayoutCommand(string path, DownloadManager.LoadAssetCallback callback)
    {
        mPath = path;
        mCallback = callback;
    }

    public LoadUILayoutCommand(string path, DownloadManager.LoadAssetCallback callback, bool waitForLoad)
    {
        mPath = path;
        mCallback = callback;
        mWaitForLoad = waitForLoad;
    }

    public override void Begin()
    {
        DownloadManager.LoadAssetCallback callback = mCallback;
        if (mCallback == null)
        {
            mCallback = OnLayoutLoaded;
            callback = mCallback;
        }
        else if (mWaitForLoad)
        {
            DownloadManager.LoadAssetCallback callerCallback = mCallback;
            // The caller's delegate is copied into a local before the lambda captures it, and the
            // lambda runs it before calling End.
            callback = (path, node, param) => { callerCallback(path, node, param); this.End(); };
        }

        if (!DownloadManager.LoadAsset(mPath, callback, typeof(TreeNode)) || !mWaitForLoad)
        {
            this.End();
        }
    }

    private void OnLayoutLoaded(string path, object node, object param)
    {
        UIManager.Instance.SerializeFrom((node as TreeNode));

        if (mWaitForLoad)
        {
            this.End();
        }
    }
}
