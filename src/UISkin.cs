/*
 * A named skin made of one texture plus a list of UIFace entries looked up by name. SerializeFrom
 * asks DownloadManager to load the texture asynchronously and fills faces from Face nodes. When
 * the load succeeds, the texture is named after its path and the root widget is told through
 * OnTextureChanged so that dependent widgets refresh. SerializeTo writes the same structure back
 * under a Skin node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISkin
{
	public delegate void OnDownloadSkinComplete(UISkin skin);

	protected string mName;

	protected Texture2D mTexture;

	protected UISkin.OnDownloadSkinComplete mOnDownloadComplete;

	protected List<UIFace> mFaces = new List<UIFace>();

	public UISkin.OnDownloadSkinComplete OnDownloadComplete
	{
		get
		{
			return this.mOnDownloadComplete;
		}
	}

	public string name
	{
		get
		{
			return this.mName;
		}
		set
		{
			this.mName = value;
		}
	}

	public Texture2D texture
	{
		get
		{
			return this.mTexture;
		}
		set
		{
			this.mTexture = value;
		}
	}

	public List<UIFace> faces
	{
		get
		{
			return this.mFaces;
		}
		set
		{
			this.mFaces = value;
		}
	}

	public UISkin()
	{
	}

	public UISkin(UISkin.OnDownloadSkinComplete callback)
	{
		this.mOnDownloadComplete = callback;
	}

	public UIFace GetFace(string name)
	{
		return this.GetFace(name, true);
	}

	public UIFace GetFace(string name, bool create)
	{
		// A linear search where the first match wins. A null or empty name skips the search, so
		// with create set it always adds a new face.
		if (!string.IsNullOrEmpty(name))
		{
			foreach (UIFace current in this.mFaces)
			{
				if (current.name == name)
				{
					return current;
				}
			}
		}
		if (create)
		{
			UIFace uIFace = new UIFace();
			uIFace.name = name;
			this.mFaces.Add(uIFace);
			return uIFace;
		}
		return null;
	}

	public void DestroySelf()
	{
		UIManager.Instance.RemoveSkin(this.name);
	}

	private void OnTextureLoaded(string path, object texture, object param)
	{
		this.mTexture = (texture as Texture2D);
		if (this.mTexture != null)
		{
			// The path doubles as the texture's name, which SerializeFrom compares to skip
			// reloading and SerializeTo writes out.
			this.mTexture.name = path;
			UIManager.Instance.root.OnTextureChanged(this.mTexture);
		}
		else
		{
			UnityEngine.Debug.LogError("texture " + path + " failed to load");
		}
	}

	private void OnTextureLoadedErrorCallback(string path, object texture, object param)
	{
		UnityEngine.Debug.LogError("Error loading skin:" + param);
	}

	public bool SerializeFrom(TreeNode root)
	{
		if (root == null || root.children == null || root.children.Count <= 0)
		{
			return false;
		}
		foreach (TreeNode current in root.children)
		{
			if (current.TagIs("Texture"))
			{
				// The same path keeps the current texture; a different path clears it until the
				// new load completes.
				if (this.mTexture != null)
				{
					if (this.mTexture.name == current.AsString())
					{
						continue;
					}
					this.mTexture = null;
				}
				DownloadManager.LoadAsset(current.AsString(), 0L, new DownloadManager.LoadAssetCallback(this.OnTextureLoaded), typeof(Texture2D), current.AsString(), true, false, false, null, new DownloadManager.LoadAssetErrorCallback(this.OnTextureLoadedErrorCallback));
			}
			else if (current.TagIs("Face"))
			{
				// Existing faces are updated in place, and new names are appended.
				this.GetFace(current.AsString(), true).SerializeFrom(current);
			}
		}
		return true;
	}

	public void SerializeTo(TreeNode root)
	{
		TreeNode treeNode = root.AddChild("Skin", this.mName);
		if (this.mTexture != null)
		{
			treeNode.AddChild("Texture", this.mTexture.name);
		}
		foreach (UIFace current in this.mFaces)
		{
			current.SerializeTo(treeNode);
		}
	}
}
