using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a whole texture (stretched, or tiled at its pixel size) over the widget's region.
/// The texture can be set directly or loaded by path or asset through the DownloadManager.
/// </summary>

public class UIPicture : UIWidget
{
	/// <summary>
	/// Called once a texture requested through LoadTexture has arrived.
	/// </summary>

	public delegate void TextureLoaded(object param, Texture2D texture, string path);

	/// <summary>
	/// What a pending load has to remember until the texture arrives.
	/// </summary>

	class LoadRequest
	{
		public TextureLoaded callback;
		public object param;
		public DownloadManager.LoadAssetErrorCallback errorCallback;
	}

	protected Texture2D mTexture;
	protected Color mColor = Color.white;
	protected bool mTiled = false;
	protected string mPath;
	protected Rect mTextureRect = new Rect(0f, 0f, 1f, 1f);

	public Texture2D texture
	{
		get { return mTexture; }
		set
		{
			if (mTexture != value)
			{
				// The old texture's queue is cleared first, then the new one's filled
				SetDirty();
				mTexture = value;
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Tint of the picture.
	/// </summary>

	public Color backColor
	{
		get { return mColor; }
		set { mColor = value; SetDirty(); }
	}

	/// <summary>
	/// Whether the texture is repeated at its pixel size instead of stretched.
	/// </summary>

	public bool tiled
	{
		get { return mTiled; }
		set { if (mTiled != value) { mTiled = value; SetDirty(); } }
	}

	/// <summary>
	/// Part of the texture drawn, in texture coordinates (all of it by default).
	/// </summary>

	public Rect textureRect
	{
		get { return mTextureRect; }
		set { mTextureRect = value; SetDirty(); }
	}

	public override void SetDirty()
	{
		if (mTexture != null) OnDirty(mTexture);
	}

	public override void OnTextureChanged(Texture tex)
	{
		if (tex == mTexture) SetDirty();
		base.OnTextureChanged(tex);
	}

	// The material helpers of the subclasses dispose of their own materials
	protected static void DestroyImmediate(Object obj)
	{
		Object.DestroyImmediate(obj);
	}

	/// <summary>
	/// Load the texture at the given path and show it once it arrives.
	/// </summary>

	public void LoadTexture(string path)
	{
		LoadTexture(path, null, null);
	}

	public void LoadTexture(string path, TextureLoaded callback)
	{
		LoadTexture(path, callback, null);
	}

	public void LoadTexture(string path, TextureLoaded callback, object param)
	{
		LoadTexture(path, callback, param, true);
	}

	public void LoadTexture(string path, TextureLoaded callback, object param, bool cache)
	{
		if (string.IsNullOrEmpty(path)) return;
		mPath = path;
		DownloadManager.LoadAsset(path, OnTextureLoaded, typeof(Texture2D), NewRequest(callback, param, null), cache);
	}

	public void LoadTexture(string path, TextureLoaded callback, object param, DownloadManager.LoadAssetErrorCallback errorCallback)
	{
		if (string.IsNullOrEmpty(path)) return;
		mPath = path;
		DownloadManager.LoadAsset(path, OnTextureLoaded, typeof(Texture2D), NewRequest(callback, param, errorCallback), true, false, OnTextureError);
	}

	/// <summary>
	/// Load the texture of the given asset and show it once it arrives.
	/// </summary>

	public void LoadTexture(GSFAsset asset)
	{
		LoadTexture(asset, null, null);
	}

	public void LoadTexture(GSFAsset asset, TextureLoaded callback)
	{
		LoadTexture(asset, callback, null);
	}

	public void LoadTexture(GSFAsset asset, TextureLoaded callback, object param)
	{
		LoadTexture(asset, callback, param, true);
	}

	public void LoadTexture(GSFAsset asset, TextureLoaded callback, object param, bool cache)
	{
		if (asset == null) return;
		mPath = asset.fullUrl;
		DownloadManager.LoadAsset(asset, OnTextureLoaded, typeof(Texture2D), NewRequest(callback, param, null), cache);
	}

	LoadRequest NewRequest(TextureLoaded callback, object param, DownloadManager.LoadAssetErrorCallback errorCallback)
	{
		LoadRequest request = new LoadRequest();
		request.callback = callback;
		request.param = param;
		request.errorCallback = errorCallback;
		return request;
	}

	void OnTextureLoaded(string path, object asset, object param)
	{
		Texture2D tex = asset as Texture2D;

		// A picture destroyed while loading keeps no texture
		if (tex != null && mParent != null) texture = tex;

		LoadRequest request = param as LoadRequest;
		if (request != null && request.callback != null) request.callback(request.param, tex, path);
	}

	void OnTextureError(string path, object asset, object param)
	{
		LoadRequest request = param as LoadRequest;
		if (request != null && request.errorCallback != null) request.errorCallback(path, asset, request.param);
	}

	/// <summary>
	/// Queue the picture's quad: stretched over the region, or tiled at the texture's size.
	/// </summary>

	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		if (tex == null || tex != mTexture || currentLayer != layer) return;

		Rect r = region.rect;
		if (r.xMin >= r.xMax || r.yMin >= r.yMax) return;

		float u0 = mTextureRect.xMin;
		float v0 = mTextureRect.yMin;
		float u = mTextureRect.xMax;
		float v = mTextureRect.yMax;

		if (mTiled)
		{
			u0 = 0f;
			v0 = 0f;
			u = r.width / tex.width;
			v = r.height / tex.height;
		}

		UIQueue.Vertex vert = new UIQueue.Vertex();
		vert.color = mColor;
		vert.color.a *= region.calculatedAlpha;

		vert.pos = new Vector3(r.xMin, r.yMin, 0f);
		vert.tc = new Vector2(u0, v);
		verts.Add(vert);

		vert.pos = new Vector3(r.xMin, r.yMax, 0f);
		vert.tc = new Vector2(u0, v0);
		verts.Add(vert);

		vert.pos = new Vector3(r.xMax, r.yMax, 0f);
		vert.tc = new Vector2(u, v0);
		verts.Add(vert);

		vert.pos = new Vector3(r.xMax, r.yMin, 0f);
		vert.tc = new Vector2(u, v);
		verts.Add(vert);
	}

	/// <summary>
	/// Serialization functions.
	/// </summary>

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Texture")) { LoadTexture(node.AsString()); return true; }
		if (node.TagIs("Back Color") || node.TagIs("Color")) { backColor = node.AsColor(); return true; }
		if (node.TagIs("Tiled")) { tiled = node.AsBool(); return true; }
		return false;
	}

	public override void OnSerializeTo(TreeNode node)
	{
		if (!string.IsNullOrEmpty(mPath)) node.AddChild("Texture", mPath);
		node.AddChild("Back Color", mColor);
		node.AddChild("Tiled", mTiled);
	}
}
