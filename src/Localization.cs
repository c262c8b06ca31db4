/*
 * Keeps a singleton table from localization tags to text for one language. Load requests the file
 * from DownloadManager as a TreeNode, and OnLocalizationLoad expects a Root node with exactly one
 * child. That child is handed to SerializeFrom, which fills mTable. loadCallback fires after every
 * load attempt, including failed or null ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------
// Localization Manager
//--------------------------------------------
public class Localization
{
	public delegate void OnLoadCallback();

	static Localization mInstance = new Localization();

	string mLanguage;
	Dictionary<string, string> mTable = new Dictionary<string,string>();
	OnLoadCallback mLoadCallback = null;

	public Dictionary<string, string> Table { get { return mTable; } }
	public OnLoadCallback loadCallback { get { return mLoadCallback; } set { mLoadCallback = value; } }

	public string language { get { return mLanguage; } }

	static public Localization Instance { get { return mInstance; }}

	public void Load(string file, long fileSize)
	{
		DownloadManager.LoadAsset(file, fileSize, OnLocalizationLoad, typeof(TreeNode));
	}

	protected void OnLocalizationLoad(string path, System.Object resource, System.Object param)
	{        
		// A null or non-TreeNode resource is dropped silently, but the callback below still runs.
		if (resource != null && resource.GetType() == typeof(TreeNode))
		{
			TreeNode rootNode = (TreeNode)resource;

			if (rootNode.TagIs("Root") && rootNode.children != null && rootNode.children.Count == 1)
			{
				SerializeFrom(rootNode.children[0]);
			}
			else
			{
				Debugger.LogError("Invalid format in localization file " + path);
			}
		}

		if (mLoadCallback != null)
		{
			mLoadCallback();
		}
	}

	/// <summary>
	/// The node's own string value is taken as the language, and each child's tag and value become
	/// one table row.
	/// </summary>
	public void SerializeFrom(TreeNode node)
	{
		// A node with no children leaves both the language and the table unchanged.
		if (node.children != null && node.children.Count > 0)
		{
			//If language is changed, old table should be empty.
			if (!StringUtility.Equals(mLanguage, node.AsString()))
			{
				mTable.Clear();
			}

			// Reloading the same language keeps existing rows and overwrites only the tags present
			// in the new data.
			mLanguage = node.AsString();

			foreach (TreeNode rowNode in node.children)
			{
				string value = rowNode.AsString();
				// A literal backslash-n in the data becomes a real newline, and a repeated tag
				// keeps its last value.
				mTable[rowNode.tag] = value.Replace("\\n", "\n");
			}
		}
	}

	public string Get(string tag)
	{
		if (string.IsNullOrEmpty(tag))
			return string.Empty;

		string val;
		// A missing tag returns the tag itself, so the UI shows the key instead of an empty
		// string.
		return mTable.TryGetValue(tag, out val) ? val : tag;
	}
}
