/*
 * Loads a UI layout, or every layout text file in the layouts folder when no name is given, and
 * replaces the current tool with it over a plain dark background.
 */
using UnityEngine;

public class QASelectLayout : QAToolsUI {

	public override void PrepareCallBacks()
	{
		AssignCallback("LoadLayoutFile", LoadLayoutFile);
	}
	void LoadLayoutFile (object param)
	{
		string file = GrabInput("InputFileName");
		string path = Application.dataPath + "/Resources/UI/Layouts";
		Debug.Log(path);

		if (string.IsNullOrEmpty(file) == false)
		{
			DownloadManager.testPath = path;
			DownloadManager.LoadAsset(file, OnLayoutLoaded, typeof(TreeNode));
		}
		else if (System.IO.Directory.Exists(path))
		{
			string[] files = System.IO.Directory.GetFiles(path);

			if (files != null)
			{
				foreach (string fullName in files)
				{
                    DownloadManager.testPath = path;

					if (fullName.EndsWith(".txt"))
					{
						// Only the part after the last backslash is passed on, so a path ending in
						// \Layouts\Main.txt becomes Main.txt; with no backslash the whole path is
						// used.
						int ind = fullName.LastIndexOf('\\');
						file = (ind < 0) ? fullName : fullName.Substring(ind + 1);

						DownloadManager.LoadAsset(file, OnLayoutLoaded, typeof(TreeNode));
					}
				}
			}
		}
	}
	void OnLayoutLoaded (string path, object treeNodeObj, object param)
	{
		RemoveOriginalScene();
		owner.DestroySelf();

		UIPicture pic = UIManager.Instance.root.AddWidget<UIPicture>("Background");
		pic.layer = -1;
		// A one-pixel texture with repeat wrapping and point filtering draws as one flat color
		// over the whole picture.
		Texture2D tex = new Texture2D(1, 1);
		tex.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.25f, 1.0f));
		tex.wrapMode = TextureWrapMode.Repeat;
		tex.filterMode = FilterMode.Point;
		tex.Apply();
		pic.texture = tex;

		TreeNode node = treeNodeObj as TreeNode;

		// Only trees with a Layout child are applied.
		if (node != null && node.children != null && node.FindChild("Layout") != null)
		{
			UIManager.Instance.SerializeFrom(node);
		}
	}
}
