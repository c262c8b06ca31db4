using UnityEngine;

/// <summary>
/// Attaching this component to a game object will result in the whole QA Tools system being added to the scene.
/// As soon as the script is added, QA Tools will appear on the screen -- there is no need to have a Main Camera.
/// </summary>

[AddComponentMenu("Scripts/QATools/QA Tools Manager")]
public class QAToolsManager : MonoBehaviour
{
	/// <summary>
	/// Only one manager exists at a time; a newer one replaces the older.
	/// </summary>
	static QAToolsManager mInstance;

	QAToolsUI mCurrentTool = null;
	string mNextLayout = null;

	static public QAToolsManager Instance	{ get { return mInstance; } }
	public QAToolsUI activeTool { get { return mCurrentTool; } set { if (mCurrentTool != null) mCurrentTool.Close(); mCurrentTool = value; } }

	/// <summary>
	/// Cache the instance.
	/// </summary>
	void OnEnable ()
	{
		if (mInstance != null)
		{
			Debug.LogWarning("Another instance of the QAToolsManager is already present!");
			// The older component is destroyed right away so two managers never listen for keys
			// together.
			GameObject.DestroyImmediate(mInstance);
		}
		mInstance = this;
		// Priority 10 is also the key used to remove the handler in OnDisable.
		Keyboard.Instance.AddOnKey(10, OnKeysListen);
	}

	/// <summary>
	/// Clear the instance.
	/// </summary>
	void OnDisable ()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}

		if (mCurrentTool != null)
		{
			mCurrentTool.DestroySelf();
			mCurrentTool = null;
		}

		Keyboard.Instance.RemoveOnKey(10);
	}
    
    void Update()
    {
		// A requested menu waits here until the current tool has closed and cleared itself, then
		// opens.
		if (mCurrentTool == null && mNextLayout != null && mNextLayout.Contains("UI/Layouts/"))
		{
			DisplayMenu(mNextLayout);
			mNextLayout = null;
		}
    }

    bool OnKeysListen(KeyCode key, bool isDown)
    {
		// The hotkeys only work while the debugger is enabled, and F2 or F3 only when no tool is
		// open.
		if (Debugger.Instance.isEnabled)
		{
			if (key == KeyCode.F2)
			{
				if (mCurrentTool == null)
				{
					DisplayMenu("UI/Layouts/QATool_Layout.txt");
					return true;
				}
			}
			else if (key == KeyCode.F3 && (mCurrentTool == null))
			{
				DisplayMenu("UI/Layouts/QATool_DebugTool_Layout.txt");
				return true;
			}
		}

		return false;
    }

	public void DisplayMenu (string layout)
	{
		// A tool that is still open is closed first and the layout is saved to open once it is
		// gone.
		if (mCurrentTool != null)
		{
            mCurrentTool.Close();
			mNextLayout = layout;
		}
		else
		{
			// Clearing the test path makes menu layouts load from the normal location rather than
			// a folder set by a preview tool.
			DownloadManager.testPath = null;
			DownloadManager.LoadAsset(layout, OnLayoutLoadComplete, typeof(TreeNode));
		}
	}

	void OnLayoutLoadComplete(string path, object treeNode, object param)
	{
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		
		// Callbacks are prepared only after the layout is built, so the widgets they look up
		// already exist.
		if (mCurrentTool != null)
		{
			mCurrentTool.PrepareCallBacks();
		}
	}
}
